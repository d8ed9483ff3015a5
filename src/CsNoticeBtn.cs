/*
 * Fills one notice entry with its title, content and date, and sizes its background and collider
 * to fit the content. The open state is only a flag toggled by touch, and CloseBox plays the
 * entry's tweens to collapse it.
 */
using UnityEngine;

public class CsNoticeBtn : MonoBehaviour 
{
    public GameObject etc;

    public UILabel title_text;
    public UILabel content_text;
    public UILabel date_text;
    public UISprite contentBack;

    private float height;

    public bool isBoxOpen;                // 공지사항 열림 상태를 알려줌

    void Awake()
    {
        isBoxOpen = false;
    }

    public void SetBtn(string _title, string _text, string _date)
    {
        content_text.text = _text;
        title_text.text = _title;
        date_text.text = _date;

        // The background height follows the content. A 300-pixel content label gives 480, the date
        // then sits at -440, and the collider spans 1080 by 480 centred at -240, hanging down from
        // the top.
        height = content_text.height + 180;

        contentBack.height = (int)height;

        if(title_text.width > 800)
        {
            title_text.overflowMethod = UILabel.Overflow.ClampContent;
            title_text.width = 800;
            title_text.height = 60;
            etc.SetActive(true);
        }


        date_text.transform.localPosition = new Vector3(date_text.transform.localPosition.x, -height + 40, 0);
        contentBack.GetComponent<UIDragScrollView>().scrollView = GetComponent<UIDragScrollView>().scrollView;
        contentBack.GetComponent<BoxCollider>().size = new Vector3(1080, height, 0);
        contentBack.GetComponent<BoxCollider>().center = new Vector3(0, -height/2, 0);
    }

    public void OnBtnTouch()         // 공지사항 버튼 터치 되었을 때
    {
        if (isBoxOpen)
        {
            isBoxOpen = false;
        }
        else
        {
            isBoxOpen = true;
        }
    }

    public bool IsBoxOpen()
    {
        return isBoxOpen;
    }

    public void CloseBox()
    {
        if (isBoxOpen == false)
            return;

        isBoxOpen = false;
        // Needs at least two UIPlayTween components on this object.
        GetComponents<UIPlayTween>()[0].Play(true);
        GetComponents<UIPlayTween>()[1].Play(true);
    }
}
