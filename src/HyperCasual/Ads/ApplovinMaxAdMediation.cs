/*
 * Provider wrapper whose InitSdk only calls SetCallbacks, which has an empty body. Its ad methods
 * keep the base empty defaults.
 */
using System;
using UnityEngine;

namespace HyperCasual.Ads
{
    [Serializable]
    class ApplovinMaxAdMediation : AdMediation
    {
        public override void InitSdk()
        {
            SetCallbacks();
        }
        

        private void SetCallbacks()
        {
            
        }
        
        
        /// <summary>
        /// Copies the type, platform and ids into a new instance. The copy's flags start false and
        /// its events have no subscribers.
        /// </summary>
        public ApplovinMaxAdMediation Clone()
        {
            return new ApplovinMaxAdMediation() 
            {
                Type = Type,
                Platform = Platform,
                BannerId = BannerId,
                InterstitialId = InterstitialId,
                RewardedVideoId = RewardedVideoId
            };
        }
    }
}
