/*
 * Holds a progress value against a fixed maximum and derives fractions from it. For example, 25 of
 * 200 gives Normalized 0.125, PercentAsFloat 12.5 and PercentAsInt 12, which is returned as a
 * float.
 */
using UnityEngine;

namespace ProgressBar.Utils
{
    public class ProgressValue
    {

        private float m_Value;
        private float m_MaxValue;

        public ProgressValue(float value, float MaxValue)
        {
            m_Value = value;
            m_MaxValue = MaxValue;
        }
        public void Set(float newValue)
        {
            m_Value = newValue;
        }
        public float AsFloat { get { return m_Value; } }
        public int AsInt { get { return (int)m_Value; } }
        public float Normalized { get { return m_Value / m_MaxValue; } }
        public float PercentAsFloat { get { return Normalized * 100; } }
        public float PercentAsInt { get { return (int)PercentAsFloat; } }
    }
}
