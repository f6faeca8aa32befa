using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

/// <summary>
/// Animates the button by cycling sprites on a timed loop while IPAdManager reports it available,
/// and dims it otherwise; clicks act only if the latest tick found it available.
/// </summary>
public class MoreGameButtonScript : MonoBehaviour {



    private Image imageBtn;
    private Button btn;

    [SerializeField]
    private Color selectColour = new Color(1f, 1f, 1f, 1f);
    [SerializeField]
    private Color deselectColour = new Color(1f, 1f, 1f, 0.6f);


    IEnumerator coroutine;

    public List<Sprite> texturesWithoutNotofication;
    public List<Sprite> texturesWithNotofication;

    /// <summary>
    /// Frame index shared by both sprite lists, so the notification list must hold at least count
    /// sprites.
    /// </summary>
    private int i;
    private int count;
    private bool isEnable;

    // Use this for initialization
    void Start () {

        // The frame count comes from the list without notification alone.
        count = texturesWithoutNotofication.Count;
        imageBtn = GetComponent<Image>();
        btn = GetComponent<Button>();

        // A tick every 0.166 seconds gives about six frames per second.
        coroutine = UpdateCustome(0.166f);

        StartCoroutine(coroutine);
	}


    private IEnumerator UpdateCustome(float waitTime)
    {
        while (true)
        {
            if (IPAdManager.Instance.moreGameButtonAvailable)
            {

                imageBtn.color = selectColour;
                isEnable = true;

                if (IPAdManager.Instance.hasMoreGameNotification){
                    imageBtn.sprite = texturesWithNotofication[i];
                }else{
                    imageBtn.sprite = texturesWithoutNotofication[i];
                }


                // Wraps to zero, e.g. with count 4 the index runs 0, 1, 2, 3, 0; it holds its
                // place while disabled.
                i++;
                if (i >= count){
                    i = 0;
                }



            }
            else
            {
                imageBtn.color = deselectColour;
                isEnable = false;

            }

            yield return new WaitForSeconds(waitTime);
        }
    }




    public void SHowMoreGameButton(){

        // Returns early when IsDoubleClick reports a repeat within 0.5 seconds.
        if(ButtonController.Instance.IsDoubleClick(UIButtonName.moregame, 0.5f)){
            return;
        }

        // Set by the coroutine, so availability can lag by up to one tick.
        if (isEnable) {
            IPAdManager.Instance.ShowMoreGames ();
        }
    }
}
