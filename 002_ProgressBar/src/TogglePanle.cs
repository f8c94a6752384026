/*
 * Switches the view between the local and online panels, closing the detail panel on each switch,
 * and plays hover animations on the two toggle buttons.
 */
using UnityEngine;
using UnityEngine.UI;
public class TogglePanle : MonoBehaviour
{
    [SerializeField] GameObject localPanel;
    [SerializeField] GameObject onlionPanel;
    [SerializeField] GameObject local;
    [SerializeField] GameObject onlion;
    [SerializeField] GameObject DetailPanel;

    // Use this for initialization
    void Start()
    {
        EventTriggerListener.Get(local).onEnter += OnPointerEnter;
        EventTriggerListener.Get(local).onExit += OnPointerExit;
        EventTriggerListener.Get(onlion).onEnter += OnPointerEnter;
        EventTriggerListener.Get(onlion).onExit += OnPointerExit;
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Takes no argument, so it ignores the toggle's new state and shows the local panel on every
    /// call; OnValChangedOnlion does the same for the online panel.
    /// </summary>
    public void OnValChangedLocal()
    {
        localPanel.SetActive(true);
        onlionPanel.SetActive(false);
        DetailPanel.SetActive(false);
    }

    public void OnValChangedOnlion()
    {
        localPanel.SetActive(false);
        onlionPanel.SetActive(true);
        DetailPanel.SetActive(false);

    }

    /// <summary>
    /// Leaves localPanel as it is, so the online panel returns without touching the local view.
    /// </summary>
    public void ReturnFrontLeve()
    {
        DetailPanel.SetActive(false);
        onlionPanel.SetActive(true);
    }


    /// <summary>
    /// Objects named Slider play their own clip pair and any other object the generic one; each
    /// target needs an Animation component.
    /// </summary>
    private void OnPointerEnter(GameObject gObj, UnityEngine.EventSystems.PointerEventData eventData)
    {
        if (gObj.name.Equals("Slider"))
        {
            gObj.GetComponent<Animation>().Play("SliderPointerEnter");
        }
        else
        {
            gObj.GetComponent<Animation>().Play("PointerEnter");
        }
    }

    private void OnPointerExit(GameObject gObj, UnityEngine.EventSystems.PointerEventData eventData)
    {
        if (gObj.name.Equals("Slider"))
        {
            gObj.GetComponent<Animation>().Play("SliderPointerExit");
        }
        else
        {
            gObj.GetComponent<Animation>().Play("PointerExit");
        }
    }
}
