// 请求回调: each manager calls Start... before and Finish... after its request; Finish gets null when
// the request failed or the reply could not be read.

public interface DorterenGetCategoryListListener
{
    void StartDorterenGetCategoryList();
    void FinishDorterenGetCategoryList(DorterenRPGetCategoryList data);
}

public interface DorterenGetCategoryResourceListListener
{
    void StartDorterenGetCategoryResourceList();
    void FinishDorterenGetCategoryResourceList(DorterenRPGetCategoryResourceList data);
}

public interface DorterenGetInfoRecommendListListener
{
    void StartDorterenGetInfoRecommendList();
    void FinishDorterenGetInfoRecommendList(DorterenRPGetInfoRecommendList data);
}

public interface DorterenGetPlayInfoListener
{
    void StartDorterenGetPlayInfo();
    void FinishDorterenGetPlayInfo(DorterenRPGetPlayInfo data);
}
