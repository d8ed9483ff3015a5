/*
 * Scrolls a name across a clipping panel as a ticker, using two labels with the same text that
 * travel left one behind the other. SetName fills both labels and lays them out. SlideStart shows
 * the panel and starts the SlideName coroutine, and PauseSlide and ResumeSlide stop and restart
 * it. Each frame SlideName moves both labels left by slideSpeed, and CheckPosX moves any label
 * that has left the panel to behind its partner, so the text loops without a gap.
 */
using UnityEngine;
using System.Collections;

public class CsNameClipping : MonoBehaviour
{
    CsAppManager appManager;

    UIPanel myPanel;

    UILabel name_1;
    UILabel name_2;

    float slideSpeed;
    float panelWidth;
    float nameWidth;

    private void Awake()
    {
        appManager = transform.root.GetComponent<CsAppManager>();

        myPanel = transform.GetComponent<UIPanel>();

        // The first two children must carry UILabel components; they become the two copies of the
        // name.
        Transform nameObj = transform.GetChild(0);
        name_1 = nameObj.GetComponent<UILabel>();
        Transform nameObj2 = transform.GetChild(1);
        name_2 = nameObj2.GetComponent<UILabel>();

        // CheckPosX tells the labels apart by these object names, so they must stay as set here.
        name_1.name = "name_1";
        // ResizeFreely lets the label width follow the text, and SetName reads that width as
        // nameWidth.
        name_1.overflowMethod = UILabel.Overflow.ResizeFreely;

        name_2.name = "name_2";
        name_2.overflowMethod = UILabel.Overflow.ResizeFreely;

        name_1.pivot = UIWidget.Pivot.Left;
        name_2.pivot = UIWidget.Pivot.Left;

        // panelWidth is read only once here, so later changes to the panel size are not picked up.
        panelWidth = myPanel.width;
        slideSpeed = 1.5f;
    }

    /// <summary>
    /// Sets the name.
    /// </summary>
    /// <param name='_name'>
    /// Name.
    /// </param>
    public void SetName(string _name)
    {
        // Stops any running fade wait or scroll and hides the panel until SlideStart shows it
        // again.
        StopAllCoroutines();
        myPanel.alpha = 0;

        name_1.text = _name;
        name_2.text = _name;

        nameWidth = name_1.width;

        // A short name is centred, with its copy one panel width to the right. A long name starts
        // at panelWidth/2, with its copy nameWidth + panelWidth/2 further on; with panelWidth 200
        // and nameWidth 300, name_1 starts at 100 and name_2 at 500.
        if(nameWidth<panelWidth)
        {
            name_1.transform.localPosition = new Vector3(-nameWidth/2,0,0);
            name_2.transform.localPosition = new Vector3(panelWidth-nameWidth/2,0,0);
        }
        else
        {
            name_1.transform.localPosition = new Vector3(panelWidth/2,0,0);
            name_2.transform.localPosition = new Vector3(panelWidth/2+nameWidth+panelWidth/2,0,0);
        }
    }

    /// <summary>
    /// Slides the start.
    /// </summary>
    public void SlideStart()
    {
        if(nameWidth<panelWidth)
        {
            // Short names fade in and then wait in CheckFadeIn; long names appear at once and
            // start scrolling.
            appManager.FadeIn(myPanel,1);
            StartCoroutine("CheckFadeIn");
        }
        else
        {
            myPanel.alpha = 1;
            // SlideName is started by its string name so that PauseSlide can stop it with
            // StopCoroutine("SlideName").
            StartCoroutine("SlideName");
       }

    }
    
    public void PauseSlide()
    {
        myPanel.alpha = 0;
        StopCoroutine("SlideName");
    }
    
    public void ResumeSlide()
    {
        // Restarts scrolling from wherever PauseSlide left the labels; alpha is not changed here.
        StartCoroutine("SlideName");
    }
    
    private IEnumerator CheckFadeIn()
    {
        // Polls each frame until the fade raises alpha to 1, then waits 0.3 seconds before
        // scrolling.
        while(myPanel.alpha<1)
        {
            yield return null;
        }

        yield return new WaitForSeconds(0.3f);
        StartCoroutine("SlideName");
    }

    private IEnumerator SlideName()
    {
        // The loop runs only while the name is wider than the panel, so for a shorter name the
        // coroutine ends at once.
        while(nameWidth>panelWidth)
        {
            SlideLeft(name_1);
            SlideLeft(name_2);

            CheckPosX(name_1);
            CheckPosX(name_2);

            yield return null;
        }
    }

    private void SlideLeft(UILabel _name)
    {
        Transform nameTr = _name.transform;
        nameTr.localPosition = new Vector3(nameTr.localPosition.x-slideSpeed,nameTr.localPosition.y,nameTr.localPosition.z);
    }

    private void CheckPosX(UILabel _name)
    {
        Transform nameTr = _name.transform;
        Transform nameTr2;

        if(nameTr.name == "name_1")
        {
            nameTr2 = name_2.transform;
        }
        else
        {
            nameTr2 = name_1.transform;
        }

        if(nameWidth<panelWidth)
        {
            if(nameTr.localPosition.x < -(panelWidth+nameWidth/2))
            {
                nameTr.localPosition = new Vector3(nameTr2.localPosition.x+panelWidth,nameTr.localPosition.y,nameTr.localPosition.z);
            }
        }
        else
        {
            // Once a label's right end passes the panel's left edge, it is placed nameWidth +
            // panelWidth/2 after its partner. With panelWidth 200 and nameWidth 300, name_1 wraps
            // below x = -400 and lands 400 after name_2.
            if(nameTr.localPosition.x < -(panelWidth/2+nameWidth))
            {
                nameTr.localPosition = new Vector3(nameTr2.localPosition.x+nameWidth+panelWidth/2,nameTr.localPosition.y,nameTr.localPosition.z);
            }
        }
    }

}
