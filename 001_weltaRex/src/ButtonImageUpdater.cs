/*
 * Switches a UI Image between normal, hover and pressed sprites from pointer events, tracking
 * whether the pointer is inside and whether it is held down.
 */
namespace weltaRex
{
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.Events;

    public class ButtonImageUpdater : MonoBehaviour
    {
        public Sprite normal;
        public Sprite click;
        public Sprite hover;

        Image image = null;
        bool isDown = false;
        bool isEnter = false;

        void Start()
        {
            // Cached once here, so the Image must already be on the object before any pointer
            // event calls UpdateImage.
            image = gameObject.GetComponent<Image>();
            UpdateImage();
        }

        public void OnPointerEnter()
        {
            isEnter = true;
            UpdateImage();
        }

        public void OnPointerExit()
        {
            isEnter = false;
            UpdateImage();
        }

        public void OnPointerDown()
        {
            isDown = true;
            UpdateImage();
        }

        public void OnPointerUp()
        {
            isDown = false;
            UpdateImage();
        }

        /// <summary>
        /// Pressed wins over hover: the click sprite stays while held even if the pointer leaves,
        /// and releasing while still inside returns to the hover sprite.
        /// </summary>
        void UpdateImage()
        {
            if (isDown)
            {
                image.sprite = click;
            }
            else if (isEnter)
            {
                image.sprite = hover;
            }
            else
            {
                image.sprite = normal;
            }
        }
    }
}
