/*
 * Holds the minimum and maximum width a progress filler may take, both set at construction.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProgressBar.Utils
{
    public class FillerProperty
    {

        public float MaxWidth;
        public float MinWidth;

        public FillerProperty(float Min, float Max)
        {
            MinWidth = Min;
            MaxWidth = Max;
        }
    }
}
