/*
 * Callbacks for ad fetch results, which ADController delivers from Update, and for ad playback.
 */
namespace weltaRex
{
    public interface IFetchADListener
    {
        void OnFetchCompleted(ADFetcherResponse response);
    }

    internal interface ILoadingADPlayerListener
    {
        void OnPlayingAD();
        void OnFinishedPlayingAD();
    }
}
