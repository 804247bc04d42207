// Stand-in for the IMO ad plug-in: interstitials are logged, rewarded videos count as watched.
using System;
using UnityEngine;

namespace IMO
{
    public class IMOAds : MonoBehaviour
    {
        public static IMOAds THIS;
        public event Action<int> acIMOVideoRewarded;

        void Awake()
        {
            THIS = this;
        }

        public void ShowAdsInterstitial()
        {
            Debug.Log("IMOAds.ShowAdsInterstitial");
        }

        public void CallShowVideoReward(int id)
        {
            Debug.Log("IMOAds.CallShowVideoReward " + id);
            acIMOVideoRewarded?.Invoke(id);
        }
    }
}
