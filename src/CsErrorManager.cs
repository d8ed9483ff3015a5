/*
 * Shows network error popups with one localized message. The download variant uses
 * appManager.isNetwork as a one-time guard: later calls are ignored until the flag is cleared,
 * which CsErrorPopUp does when it closes in the main or changeCharacter state.
 */
using UnityEngine;

public class CsErrorManager : MonoBehaviour {
    private CsAppManager appManager;

    public MiLanguageManager languageManager;
    public CsErrorPopUp errorPopUp;

    private void Awake() {
        appManager =  transform.root.GetComponent<CsAppManager>();
        if (languageManager == null) {
            languageManager = appManager.GetComponent<MiLanguageManager>();
        }
    }

    // 다운로드 실패시
    public void DownLoadNetWorkError() {
        if ( !appManager.isNetwork ) {
            print("DownLoad NetWork Error");
            appManager.isNetwork = true;
            appManager.isNetworkPopup = true;
            errorPopUp.OpenError(languageManager.GetLocalization( 62 ));
        }
    }

    // 기타 네트워크 연결 실패 -> 팝업만
    public void NetWorkError() {
        print("NetWorkError");
        errorPopUp.OpenError(languageManager.GetLocalization( 62 ));
    }
}
