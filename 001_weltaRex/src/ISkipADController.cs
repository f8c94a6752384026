/*
 * Contract for skip controls registered through LoadingControllerBase.AddSkipADController.
 */
namespace weltaRex
{
    public interface ISkipADController
    {
        void SetActive(bool isActive);
        void OnSkipAD();
    }
}
