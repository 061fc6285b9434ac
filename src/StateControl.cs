/*
 * Base holder for a card's action object and its target, where UpdateMain and Init are empty hooks
 * that subclasses such as CardControl override.
 */
using UnityEngine;

public class StateControl
{
    
    public MCardAction m_card;
    private MCardAction target;
    protected StateControl()
    {
        m_card = null;
    }

    protected StateControl(MCardAction data)
    {
        m_card = data;
    }

    public MCardAction Target
    {
        get { return target; }
        set { target = value; }
    }

    public virtual void UpdateMain(float dt)
    {
    }

    public virtual void Init()
    {
    }
}
