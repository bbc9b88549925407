/*
 * Produces one dip-and-return offset: the DoBobCycle coroutine moves the value from 0 to BobAmount
 * over BobDuration seconds and back, and callers read Offset() while it runs.
 */
using System;
using System.Collections;

using UnityEngine;

namespace UnityStandardAssets.Utility
{
    [Serializable]
    public class LerpControlledBob
    {
        public float BobDuration;
        public float BobAmount;

        private float m_Offset = 0f;


        // provides the offset that can be used
        public float Offset()
        {
            return m_Offset;
        }
        public IEnumerator DoBobCycle()
        {
            // make the camera move down slightly
            float t = 0f;
            // t / BobDuration rises from 0 toward 1, so with BobAmount 0.1 the offset climbs
            // toward 0.1; with BobDuration 0 both loops are skipped.
            while (t < BobDuration)
            {
                m_Offset = Mathf.Lerp(0f, BobAmount, t / BobDuration);
                t += Time.deltaTime;
                yield return new WaitForFixedUpdate();
            }

            // make it move back to neutral
            t = 0f;
            while (t < BobDuration)
            {
                m_Offset = Mathf.Lerp(BobAmount, 0f, t / BobDuration);
                t += Time.deltaTime;
                yield return new WaitForFixedUpdate();
            }
            // The loops stop just short of the end value, so the offset is set exactly to rest.
            m_Offset = 0f;
        }
    }
}
