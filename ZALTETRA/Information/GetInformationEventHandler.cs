/*
 * Callback type given a session and pInfo pointing to Count descriptors.
 */
namespace ZALTETRA.Information
{
    public unsafe delegate void GetInformationEventHandler(SESSION Session, INFO_DESC* pInfo, uint Count, void* pProcessCallBack);
}
