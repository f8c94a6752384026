/*
 * Show and hide contract for pointers registered through
 * LoadingControllerBase.AddPointerController.
 */
namespace weltaRex
{
    public interface IPointerController
    {
        void Show();
        void Hide();
    }
}
