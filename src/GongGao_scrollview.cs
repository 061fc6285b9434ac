/*
 * Lays out one announcement in the grid child named 0. It fills the title, time, content and
 * strategy labels and stacks them downward from a running y offset built from font sizes and label
 * heights. It then resets the scroll view. Each *_1 label shares the y of its *_2 partner, and
 * only the title and *_2 labels receive text.
 */
using UnityEngine;

public class GongGao_scrollview : MonoBehaviour {

    public UIScrollView mScrollView;

   public  Transform uigrid;
    float height=250;
    public void UpdateListItem(Announcement data)
    {
         height = 250;

        // Only child 0 is used; if it is missing, Find returns null and the next line throws.
        Transform mean = uigrid.transform.Find("0");   
        mean.name = 0 + string.Empty;
        mean.transform.parent = uigrid.transform;
        Debug.Log("height" + height);
        mean.transform.localPosition = new Vector3(0, height, 0);
        mean.transform.localScale = Vector3.one;
        mean.gameObject.SetActive(true);

        float mean2 = 0;
        UILabel title = mean.transform.Find("title")
            .GetComponent<UILabel>();
        // Integer division: a title fontSize of 30 places the title at y 15.
        mean2 = title.fontSize / 2;

        title.transform.localPosition 
            = new Vector3(title.transform.localPosition.x, mean2, title.transform.localPosition.z);
        title.text = data.title;


        //文字中心-标题的文字中心-标题的高度/2-2健间距/2
        mean2 = mean2 - title.fontSize / 2 - title.fontSize / 4;



        UILabel time1 = mean.transform.Find("time_1")
            .GetComponent<UILabel>();

        // The time row sits half its own font size lower; with size 30, -7 - 15 gives -22.
        mean2 = mean2 - time1.fontSize / 2;

        time1.transform.localPosition
            = new Vector3(time1.transform.localPosition.x, mean2, time1.transform.localPosition.z);

        UILabel time2 = mean.transform.Find("time_2")
            .GetComponent<UILabel>();

        time2.transform.localPosition
            = new Vector3(time2.transform.localPosition.x, mean2, time2.transform.localPosition.z);
        time2.text = data.time;


        // Each block drops by the label's height plus one font size as a gap. With height 30 and
        // size 30, -22 becomes -82.
        mean2 = mean2 - time2.height - time2.fontSize;

        UILabel content1 = mean.transform.Find("content_1")
        .GetComponent<UILabel>();

        content1.transform.localPosition
            = new Vector3(content1.transform.localPosition.x, mean2, content1.transform.localPosition.z);

        UILabel content2 = mean.transform.Find("content_2")
        .GetComponent<UILabel>();

        content2.transform.localPosition
        = new Vector3(content2.transform.localPosition.x, mean2, content2.transform.localPosition.z);

        content2.text = data.content;


        mean2 = mean2 - content2.height - content2.fontSize;

        UILabel strategy1 = mean.transform.Find("strategy_1")
       .GetComponent<UILabel>();

        strategy1.transform.localPosition
            = new Vector3(strategy1.transform.localPosition.x, mean2, strategy1.transform.localPosition.z);

        UILabel strategy2 = mean.transform.Find("strategy_2")
        .GetComponent<UILabel>();

        strategy2.transform.localPosition
        = new Vector3(strategy2.transform.localPosition.x, mean2, strategy2.transform.localPosition.z);
        strategy2.text = data.strategy;


        //文字中心-（多行高度+多行间距*(多行行数-1)）
        mean2 = mean2 - strategy2.height - strategy2.fontSize;

        Transform animation = mean.transform.Find("line");
        animation.transform.localPosition = new Vector3(animation.transform.localPosition.x, mean2,
            animation.transform.localPosition.z);

        //出血线的距离
        mean2 = mean2 - title.fontSize - title.fontSize / 2 - title.fontSize / 4;

        // The running offset is negative, so height ends up as 250 minus the total stack depth.
        height = height + mean2;

        // Moves the scroll view back to its start after the labels change.
        mScrollView.ResetPosition();
    }

}
