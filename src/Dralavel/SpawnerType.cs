namespace Dralavel
{
    /// <summary>
    /// Unity stores serialized enum fields as their integer values, so renumbering or reusing a
    /// value changes what existing scenes and assets refer to. Only add new kinds with new numbers.
    /// </summary>
    [System.Serializable]
    public enum SpawnerType
    {
        /// <summary>
        /// Zero is what an unassigned field holds, so Null marks a tile whose kind was never set.
        /// </summary>
        Null = 0,
        Road = 1,
        Bus = 2,
        Car = 3,
        /// <summary>
        /// 空間
        /// </summary>
        AirSpace = 4,
        /// <summary>
        /// 木
        /// </summary>
        Tree = 5,
        Goal = 6,
        TrafficSignal = 7,
        /// <summary>
        /// トラック
        /// </summary>
        Truck = 8,
        TrainRoad = 9,
        Train = 10,
        House = 11,
        Taxi = 12,
        /// <summary>
        /// ビルが並ぶマス
        /// </summary>
        BuildingSpace = 13,
        /// <summary>
        /// 崖
        /// </summary>
        Cliff = 14,
        /// <summary>
        /// 川
        /// </summary>
        River = 15,
        BilliardsRoad = 16,
        BilliardsTrainRoad = 17,
        ThreeLineRoad = 18,
        MeshMaker = 19,
        FanMaker = 20,
        HorizontalRoad = 21,
        Coin = 22,
        CoinEffect = 23,
        /// <summary>
        /// 交差点
        /// </summary>
        Roundabout = 24,
        ObstacleSpawner = 25,
        PraiseEffect = 26,
        BigCoinEffect = 27,
        /// <summary>
        /// These two underscore names are part of the serialized enum and stay as they are.
        /// </summary>
        Tutorial_start = 28,
        Tutorial_end = 29,
        /// <summary>
        /// 橋
        /// </summary>
        Bridge = 30,
        /// <summary>
        /// 地面
        /// </summary>
        Ground = 31,
        /// <summary>
        /// 水路
        /// </summary>
        Waterway = 32,
        /// <summary>
        /// 横道
        /// </summary>
        SideRoad = 33,
        /// <summary>
        /// 線路
        /// </summary>
        RailRoad = 34,
        /// <summary>
        /// 高速道路
        /// </summary>
        Highway = 35,
        /// <summary>
        /// 高速道路の車のマス
        /// </summary>
        HighwayRoad = 36,
        /// <summary>
        /// 交差点（上段）
        /// </summary>
        UpRoundabout = 37,
        /// <summary>
        /// 高所の交差点
        /// </summary>
        HighRoundabout = 38,
        /// <summary>
        /// This is the highest value in use, and the next new kind takes 40.
        /// </summary>
        MovableBridge = 39
    }
}
