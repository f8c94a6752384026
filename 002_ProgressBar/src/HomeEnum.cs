/// <summary>
/// Groups nested state enums for playback, menus, screens, buttons, locks, content types and UI
/// names; most start at 1, but TopMenuState and UIName start at 0, so casting 0 elsewhere matches
/// no member.
/// </summary>
public class HomeEnum
{
	public enum VedioPlayState
	{
		PLAY = 1,
		PAUSE
	}
	public enum TopMenuState
	{
		STATE_HIDE,
		STATE_RECOMMEND,
		STATE_IMAX,
		STATE_VR,
		STATE_3D
	}
	public enum PullScreenState
	{
		close = 1,
		open
	}
	public enum ShowScreenState
	{
		close = 1,
		open
	}
	public enum ButtonState
	{
		NONE_SELECTED = 1,
		SELECTED
	}
	public enum LockState
	{
		UNLOCK = 1,
		LOCK
	}
	public enum PartType
	{
		GAME = 1,
		VIDEO,
		LIVE,
		SOFT,
		PART,
		ELSE
	}
	public enum UIName
	{
		UIMainMenu,
		UIBrandList,
		UIColumnList,
		UIFavoriteList,
		UIVideoPlayer,
		UIPlayRecommend,
		UIHandPlayManager,
		UILoadingTipManager
	}
}
