namespace UTNotifications
{
    public enum JSONBinaryTag
    {
        /// <summary>
        /// Numbering starts at 1, so zero and the default value are not valid tags. The numbers are
        /// written as tags, so changing them breaks data that was already written.
        /// </summary>
        Array = 1,
        Class = 2,
        Value = 3,
        IntValue = 4,
        DoubleValue = 5,
        BoolValue = 6,
        FloatValue = 7,
    }
}
