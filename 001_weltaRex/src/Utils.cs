namespace weltaRex
{
    using UnityEngine.UI;

    internal static class Utils
    {
        /// <summary>
        /// A hidden button is deactivated, so it can be neither seen nor clicked.
        /// </summary>
        internal static void HideButton(Button button)
        {
            button.gameObject.SetActive(false);
        }

        internal static void ShowButton(Button button)
        {
            button.gameObject.SetActive(true);
        }
    }
}
