/*
 * Runs the settings screen. It switches between logged-in and logged-out layouts, and returns to
 * the main scene through an animation while the app state is transition. It also slides the notice
 * panel in and out by swapping the x positions of the two settings panels.
 */
using UnityEngine;
using System.Collections;

public class CsSettingManager : MonoBehaviour
{
    private CsAppManager appManager;
    private CsNoticeManager noticeManager;

    public GameObject sceneMain;
    public Transform sceneSettingMain, sceneSettingNotice;

    public GameObject logoutButton;
    public GameObject coinPoint;
    public Transform notice;

    public UILabel userCoins;
    public UILabel userPoints;

    void Awake()
    {
        appManager = transform.root.GetComponent<CsAppManager>();
        noticeManager = sceneSettingNotice.GetComponent<CsNoticeManager>();
    }

    public void SetUserCoin(string coins)
    {
        userCoins.text = coins;
    }

    public void LogOut()
    {
        appManager.logingManager.LoginReSet();
        appManager.LogOut();
    }

    public void LogOutUI()
    {
        logoutButton.SetActive(false);
        coinPoint.SetActive(false);
        // Without the logout button and the coin panel, the notice entry moves up to y 694, versus
        // 514 when logged in.
        notice.localPosition = new Vector3(0, 694, 0);
        appManager.popUpManager.SetIsGoToLogin(false);

    }

    public void LogInUI()
    {
        logoutButton.SetActive(true);
        coinPoint.SetActive(true);
        notice.localPosition = new Vector3(0, 514, 0);
    }

    // 설정 닫기
    public void CloseSetting()
    {
        if (appManager.GetState() == CsAppManager.State.setting)
        {
            // This only acts in the setting state, so repeated taps during the transition are
            // ignored.
            StartCoroutine("CheckCloseSetting");
        }
    }

    IEnumerator CheckCloseSetting()
    {
        appManager.SetState(CsAppManager.State.transition);
        sceneMain.gameObject.SetActive(true);
        animation.Play("sceneMainLeft");
        
        //그림 나가는 애니메이션 동작 대기
        while(animation.IsPlaying("sceneMainLeft"))
            yield return null;

        appManager.SetState(CsAppManager.State.main);         // 앱 메니저에 메인 상태 알림
        gameObject.SetActive(false);
    }

    public void OpenNotice()
    {
        noticeManager.Load();
        appManager.SetState(CsAppManager.State.notice);
        // The flag is read right after Load starts the download coroutine, so it can still hold
        // the result of an earlier attempt.
        if(appManager.noticeNetworkFail)
        {
            appManager.errorManager.NetWorkError();
        }
        // The panels are 1080 wide, so the one moved to -1080 sits off screen to the left.
        sceneSettingMain.localPosition = new Vector3(-1080, 0, 0);
        sceneSettingNotice.localPosition = new Vector3(0, 0, 0);
    }

    public void CloseNotice()
    {
        appManager.SetState(CsAppManager.State.setting);
        sceneSettingMain.localPosition = new Vector3(0, 0, 0);
        sceneSettingNotice.localPosition = new Vector3(-1080, 0, 0);
        // Collapses any notices left open, so the board starts closed next time.
        noticeManager.CloseAllBox();
    }
}
