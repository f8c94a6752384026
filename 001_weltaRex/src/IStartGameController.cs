/*
 * Start-game control; LoadingController activates every registered one after loading when an ad
 * was fetched.
 */
namespace weltaRex
{
    public interface IStartGameController
    {
        void SetActive(bool isActive);
        void OnStartGame();
    }
}
