using UnityEngine;

/// <summary>
/// One drawable edge. countRepeat counts passes still needed; countRepeatStart is the level's
/// total, used to tell when undoing has fully restored the line.
/// </summary>
public class LineDirection : MonoBehaviour
{
    public LineRenderer lineRender;
    public bool two_way;
    public Repeat repeat;
    public Point start;
    public Point end;
    public Color color_Def;
    public int countRepeat = 1;
    public int countRepeatStart = 1;
    public bool isEnable = true;
    /// <summary>
    /// Set trạng thái của line sau khi đã hoàn thành
    /// </summary>
    public void SetLine()
    {
        // With a badge, the shown count drops and the badge hides at zero; without one the count
        // goes from 1 to 0.
        if(repeat != null)
        {
            countRepeat--;
            if(countRepeat > 0)
            {
                repeat.SetCountRepeat(countRepeat);
            }
            else
            {
                repeat.EnableGameObject(false);
            }
        }
        else
        {
            countRepeat--;
            SetActiveLine(false);
        }
    }
    /// <summary>
    /// Set Line vẽ lại
    /// </summary>
    public void SetLineBack()
    {
        // Undoes one pass. The default colour returns only when the count is back at its starting
        // value, so a partly drawn repeated line keeps its drawn colour.
        countRepeat++;
        if (repeat != null)
        {
            repeat.SetCountRepeat(countRepeat);
            repeat.EnableGameObject(true);
            if(countRepeat == countRepeatStart)
            {
                lineRender.material.color = color_Def;
            }
        }
        else
        {
            lineRender.material.color = color_Def;
        }
    }
    /// <summary>
    /// Add điểm A B
    /// </summary>
    /// <param name="_start"></param>
    /// <param name="_end"></param>
    public void SetPoint(Point _start,Point _end)
    {
        start = _start;
        end = _end;
    }
    /// <summary>
    /// Set show Line
    /// </summary>
    /// <param name="enable"></param>
    public void SetActiveLine(bool enable)
    {
    }
    /// <summary>
    /// Set điểm A B dưới dạng Veter3
    /// </summary>
    /// <param name="index"></param>
    /// <param name="position"></param>
    public void SetPositionLinRender(int index,Vector3 position)
    {
        lineRender.SetPosition(index, position);
    }
    /// <summary>
    /// Add Repeat
    /// </summary>
    /// <param name="_repeat"></param>
    public void SetRepeat(Repeat _repeat)
    {
        // Null is ignored. The badge becomes a child of the line and its scale is reset after
        // parenting.
        if(_repeat != null)
        {
            repeat = _repeat;
            repeat.transform.SetParent(this.transform);
            repeat.transform.localScale = Vector3.one;
        }
    }
    /// <summary>
    /// Check xem line có đường đi hay không
    /// </summary>
    /// <returns></returns>
    public bool CheckLine()
    {
        // A line can be walked only while enabled and at least one pass remains.
        if (!isEnable)
            return false;
        else
        {
            if (countRepeat > 0)
                return true;
            else
                return false;
        }
        
    }
    /// <summary>
    /// Set màu sắc 
    /// </summary>
    /// <param name="color"></param>
    public void SetMaterialColor(Color color)
    {
        lineRender.material.color = color;
    }
    /// <summary>
    /// Set độ rộng của line
    /// </summary>
    /// <param name="value"></param>
    public void SetWidthLine(float value)
    {
        lineRender.startWidth = value;
        lineRender.endWidth = value;
    }
}
