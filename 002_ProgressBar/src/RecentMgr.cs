/*
 * Sets up two recent-item lists on Awake, one for videos and one for apps, and fills either one
 * from shortcut table rows when it starts empty. Each list is sized by the length of its ID array
 * and matches records on a key field. EventTriggerListener passes Unity pointer and selection
 * callbacks to delegates that can be assigned, and adds itself to a GameObject on the first Get.
 */
using UnityEngine;

public class RecentMgr : MonoBehaviour
{
	/// <summary>
	/// These table IDs fill the app list only when it starts empty, and the array length is also
	/// the list's size argument.
	/// </summary>
	[SerializeField]
	public int[] RecentAppID = { 5, 6, 7, 8 };
	[SerializeField]
    public int[] RecentVideoID = { 2, 3, 4 };
    [HideInInspector]
    public RecentList<AppInfo> RecentApp
	{
		get;
		set;
	}

	[HideInInspector]
	public RecentList<ProgramInfo> RecentVideo
	{
		get;
		set;
	}

	private void Awake()
	{
		string appKey = Application.productName + "_RecentApp";
		string vidoeKey = Application.productName + "_RecentVideo";

		// The matcher is curried: a stored record gives a test that counts another record as the
		// same when their programId values are equal.
		RecentVideo = new RecentList<ProgramInfo>(vidoeKey,RecentVideoID.Length, data => other => data.programId == other.programId);
		// Defaults are added only when the list is empty, so existing records are kept as they
		// are.
		if(RecentVideo.Count == 0)
		{
			for(int i=0, cnt= RecentVideoID.Length; i<cnt; i++)
			{
				AppShortcutRow item = Singleton<AppShortcutTableManager>.Instance.GetItem(RecentVideoID[i]);
				RecentVideo.AddRecord(new ProgramInfo(item.video_name,item.category_id,item.program_id));
			}
		}
		
		RecentApp = new RecentList<AppInfo>(appKey,RecentAppID.Length, data => other => other.PackageName == data.PackageName);
		if(RecentApp.Count == 0)
		{
			for(int i=0, cnt=RecentAppID.Length; i<cnt; i++)
			{
				AppShortcutRow item = Singleton<AppShortcutTableManager>.Instance.GetItem(RecentAppID[i]);
				// Only the package name is known here, so these entries report IsComplete as false
				// until Name and IconPath are set.
				RecentApp.AddRecord(new AppInfo(item.package_name));
			}
		}
	}
}


public class EventTriggerListener : UnityEngine.EventSystems.EventTrigger
{
	public delegate void EventDelegate(GameObject go, UnityEngine.EventSystems.PointerEventData eventData);
	public delegate void EventBaseDelegate(GameObject go, UnityEngine.EventSystems.BaseEventData eventData);

	public static EventTriggerListener Get(GameObject go)
	{
		return Get(go.transform);
	}
	/// <summary>
	/// Reuses the listener already on the object or adds one, so repeated calls return the same
	/// component, and assigning a delegate with = replaces any earlier handler.
	/// </summary>
	public static EventTriggerListener Get(Transform transform)
	{
		EventTriggerListener listener = transform.GetComponent<EventTriggerListener>();

		if (listener == null)
			listener = transform.gameObject.AddComponent<EventTriggerListener>();

		return listener;
	}

	/// <summary>
	/// Each handler is optional; its override does nothing while it is null, and otherwise passes
	/// this GameObject and the event data.
	/// </summary>
	public EventDelegate onEnter;
	public EventDelegate onExit;
	public EventDelegate onDown;
	public EventDelegate onUp;
	public EventDelegate onClick;
	public EventBaseDelegate onSelect;
	public EventBaseDelegate onUpdateSelect;
	public EventBaseDelegate onDeselect;

    public override void OnPointerEnter(UnityEngine.EventSystems.PointerEventData eventData)
	{
		if (onEnter != null) onEnter(gameObject, eventData);
	}

	public override void OnPointerExit(UnityEngine.EventSystems.PointerEventData eventData)
	{
		if (onExit != null) onExit(gameObject, eventData);
	}

	public override void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
	{
		if (onDown != null) onDown(gameObject, eventData);
	}

	public override void OnPointerUp(UnityEngine.EventSystems.PointerEventData eventData)
	{
		if (onUp != null) onUp(gameObject, eventData);
	}

	public override void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
	{
		if (onClick != null) onClick(gameObject, eventData);
    }

	public override void OnSelect(UnityEngine.EventSystems.BaseEventData eventData)
	{
		if (onSelect != null) onSelect(gameObject, eventData);
	}

	public override void OnUpdateSelected(UnityEngine.EventSystems.BaseEventData eventData)
	{
		if (onUpdateSelect != null)
			onUpdateSelect(gameObject, eventData);
	}

	public override void OnDeselect(UnityEngine.EventSystems.BaseEventData eventData)
	{
		if (onDeselect != null) onDeselect(gameObject, eventData);
	}
}
