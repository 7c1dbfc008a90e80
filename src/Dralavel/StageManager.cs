/*
 * Base stage manager that parents itself under the Manager group and declares empty virtual hooks
 * for building floors. Subclasses supply the actual stage generation and are the only ones that
 * can set NextFloorPos.
 */
using System;
using UnityEngine;

namespace Dralavel
{
    public class StageManager : SingletonMonoBehaviour<StageManager>
    {
        /// <summary>
        /// Stays at its default of zero unless a subclass sets it.
        /// </summary>
        public Vector3 NextFloorPos { get; protected set; }

        protected override void Awake()
        {
            base.Awake();
            SetParent(GameStructure.Type.Manager);
        }

        /// <summary>
        /// 想定フロアを生成
        /// </summary>
        public virtual void CreateStage()
        {

        }

        /// <summary>
        /// 無限にフロアを生成するようにする。ゲーム再起動時に生成が重複しないよう、再定義を抑止する目的での定義。
        /// </summary>
        public virtual void CreateInfiniteStage()
        {

        }

        /// <summary>
        /// ワンフロアだけ登って生成
        /// </summary>
        public virtual void CreateNextFloor()
        {

        }


        /// <summary>
        /// 生成情報を利用して、生成オブジェクト総数を減らす処理を走らせることを目的とした、処理の定義。
        /// </summary>
        public virtual void UpdateCurrentProgress(int floorId)
        {

        }

    }
}
