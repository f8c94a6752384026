/*
 * Stateless static helpers for UI code: adding components on demand, computing a page label and
 * how many items a page shows, toggling clickability through InteractiveGo, checking whether a
 * named panel under the UIRootManager object is hidden, projecting a screen point into the world,
 * and shortening strings. Only SetObjIsClick builds on another helper here, using
 * GetOrAddComponent so the InteractiveGo it calls is present.
 */
using System;
using UnityEngine;

public class MyMonoTools
{
    /// <summary>
    /// 检查是否已经有组件，没有就添加
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="target"></param>
    /// <returns></returns>
    public static T GetOrAddComponent<T>(GameObject target) where T : Component
    {
        T result = target.GetComponent<T>();
        if (result == null)
        {
            result = target.AddComponent<T>();
        }
        return result;
    }

    /// <summary>
    /// 分页检查与处理
    /// </summary>
    /// <param name="per_page">每页显示资源的总个数</param>
    /// <param name="current_page">当前页</param>
    /// <param name="back_total">后台返回资源总条数</param>
    /// <param name="back_per_page">后台当前每页个数</param>
    /// <param name="out_current_page">返回的当前页数</param>
    /// <param name="page_max">总页数</param>
    /// <param name="ou_page_tip">返回页码提示描述</param>
    public static void CheckCurrentPage(int per_page, int current_page, int back_total, int back_per_page, out int out_current_page, out int page_max, out string ou_page_tip)
    {
        out_current_page = 1;
        ou_page_tip = string.Empty;
        page_max = 1;
        // Ceiling division written as -floor(-x): 25 items at 10 per page gives -2.5, floored to
        // -3, so 3 pages; 20 items gives exactly 2.
        page_max = (int)Mathf.Floor((float)back_total / per_page * -1f) * -1;

        //计算总的个页数  
        if (per_page * current_page >= back_total)
        {//中间的页或者尾页
            // Reached when the requested page reaches or passes the total, e.g. page 3 of 25 items
            // at 10 per page (30 >= 25); a back_per_page no larger than per_page picks page_max
            // (3), a larger one picks page_max - 1.
            if (back_per_page <= per_page)
            {//尾页
                out_current_page = page_max;
            }
            else
            {//中间页
                out_current_page = page_max - 1;
            }
        }
        else
        {//第一页  
            if (back_total <= per_page)
            {//只有一页
                out_current_page = 1;
            }
            else
            {//是第一页
                out_current_page = current_page;
            }
        }
        // With zero items the ceiling above yields 0 pages and the branches may pick 0; this and
        // the next check force the label to 1/1.
        if (back_total == 0)
        {
            out_current_page = 1;
        }
        //处理不够一页多少个的时候,页数应该是1，而不是0
        if (back_total <= 0)
        {
            page_max = 1;
        }
        // Label has the form current/total, e.g. "3/3".
        ou_page_tip = out_current_page + "/" + page_max;
    }

    /// <summary>
    /// 计算当前页会展示的资源个数
    /// </summary>
    /// <param name="pageIndex">哪一页</param>
    /// <param name="perPageMax">每页最多显示多少个</param>
    /// <param name="countMax">总资源数</param>
    /// <returns></returns>
    public static int GetCurrentPageItemNum(int pageIndex, int perPageMax, int countMax)
    {
        if (countMax <= 0)
        {
            return 0;
        }
        int result = 0;
        //总条数比每页个数小，直接展示全部
        if (countMax <= perPageMax)
        {
            result = countMax;
        }
        else
        {
            // pageIndex is treated as 1-based here: currentIndex is the number of items up to the
            // end of that page.
            int currentIndex = pageIndex * perPageMax;
            //当前页可展示的最大索引数比总的个数小，还是展示当前页设置的个数
            if (currentIndex <= countMax)
            {
                result = perPageMax;
            }
            else
            {//不是，展示还缺多少就展示多少？
                // Last, partly filled page: 25 items, 10 per page, page 3 gives 30 - 25 = 5
                // missing, so 10 - 5 = 5 items are shown.
                result = perPageMax - (currentIndex - countMax);
            }
        }
        return result;
    }

    /// <summary>
    /// 设置这个物体是不是可以被点击
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="isClick"></param>
    public static void SetObjIsClick(GameObject obj, bool isClick)
    {
        // Both branches first ensure the object has an InteractiveGo; making it clickable calls
        // Del on it, while disabling calls SetMid(10).
        if (isClick)
        {
            InteractiveGo temp = MyMonoTools.GetOrAddComponent<InteractiveGo>(obj);
            if (temp != null)
            {
                temp.Del();
            }
        }
        else
        {
            InteractiveGo temp = MyMonoTools.GetOrAddComponent<InteractiveGo>(obj);
            temp.SetMid(10);
        }
    }

    /// <summary>
    /// 检查一个UI是否处于隐藏状态
    /// </summary>
    /// <param name="uiname"></param>
    /// <returns></returns>
    public static bool CheckUIIsHide(HomeEnum.UIName uiname)
    {
        // Panel paths depend on the enum value: main menu and video player under Center/Pin1, list
        // panels named after the value under Left/Pin0 or Right/Pin2, two managers under Special.
        // Any other value leaves UIgo null and returns false; a path that Transform.Find cannot
        // resolve makes the .gameObject access throw.
        GameObject obj = GameObject.Find("UIRootManager");
        bool result = false;
        GameObject UIgo = null;
        switch (uiname)
        {
            case HomeEnum.UIName.UIMainMenu:
                UIgo = obj.transform.Find("Center/Pin1/UIMainMenu").gameObject;
                break;
            case HomeEnum.UIName.UIVideoPlayer:
                UIgo = obj.transform.Find("Center/Pin1/UIVideoPlayer").gameObject;
                break;
            case HomeEnum.UIName.UIBrandList:
            case HomeEnum.UIName.UIColumnList:
            case HomeEnum.UIName.UIPlayRecommend:
                UIgo = obj.transform.Find("Left/Pin0/" + uiname.ToString()).gameObject;
                break;
            case HomeEnum.UIName.UIFavoriteList:
                UIgo = obj.transform.Find("Right/Pin2/" + uiname.ToString()).gameObject;
                break;
            case HomeEnum.UIName.UIHandPlayManager://特殊处理了
            case HomeEnum.UIName.UILoadingTipManager:
                UIgo = obj.transform.Find("Special/" + uiname.ToString()).gameObject;
                break;
        }
        if (UIgo != null)
        {
            // Hidden means inactive in the hierarchy, so a panel that is active itself but has an
            // inactive parent also counts as hidden.
            if (UIgo.activeInHierarchy)
            {
                result = false;
            }
            else
            {
                result = true;
            }
        }
        return result;
    }
    /// <summary>
    /// 屏幕的位置投射到世界
    /// </summary>
    /// <param name="screenPos"></param>
    /// <returns></returns>
    public static Vector3 GetWorldPos(Vector2 screenPos, Transform target)
    {
        Camera cam = Camera.main;
        // Uses the z distance between the target and the main camera as depth, so for a camera
        // looking along z the point lands at the target's depth.
        return cam.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, Mathf.Abs(target.position.z - cam.transform.position.z)));
    }

    /// <summary>
    /// 截取字符串
    /// </summary>
    /// <param name="oldStr"></param>
    /// <param name="maxLength"></param>
    /// <param name="endWith"></param>
    /// <returns></returns>
    public static string StringTrunCat(string oldStr, int maxLength, string endWith)
    {
        // Null or empty input returns just endWith (null concatenates as empty), and this happens
        // before maxLength is checked.
        if (string.IsNullOrEmpty(oldStr))
        {
            return (oldStr + endWith);
        }
        if (maxLength < 1)
        {
            throw new Exception("返回的字符串长度必须大于[0] ");
        }
        // Only strings longer than maxLength are cut: "abcdef", 4, "..." gives "abcd...", while
        // "abc" comes back unchanged without endWith.
        if (oldStr.Length > maxLength)
        {
            string strMain = oldStr.Substring(0, maxLength);
            if (string.IsNullOrEmpty(endWith))
            {
                return strMain;
            }
            return (strMain + endWith);
        }
        return oldStr;
    }
}
