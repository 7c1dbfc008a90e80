/*
 * Base consent checker whose virtual defaults describe a user who has nothing to show and has
 * already decided, with placeholder strings for the sensitivity and consent reports. Derived
 * checkers override the members they need.
 */
using System;
using UnityEngine;

namespace HyperCasual.Consent
{
    public class ConsentChecker
    {
        public virtual bool ShouldShowIndicator()
        {
            return false;
        }

        public virtual bool IsDecided()
        {
            return true;
        }

        public virtual void Init(Action<bool> finished)
        {
        }


        public virtual void Reset()
        {
        }
        public virtual string GetSensitivity()
        {
            return "abstract";
        }
        public virtual string GetConsent()
        {
            return "abstract";
        }

    }

}
