/*
 * Shows a cottage skill's icon, name and description, looked up by id in
 * GlobalData.CottageSkillList. The page's first button closes it.
 */
using UnityEngine;
public class SzSkillDetailUI : BaseUI {
	public SzSkillDetailUI(){
	}
	
	protected override void OnEnable()
	{
		base.OnEnable();
		UIEventListener.Get(buttons[0]).onClick += OnReturnAction;
	}
	
	protected override void OnDisable()
	{
		base.OnDisable();
	}

    public void Initialize(int skill_id)
    {
        CottageSkill mCottageSkill = (CottageSkill)GlobalData.CottageSkillList[skill_id.ToString()];
		sprites[0].spriteName = mCottageSkill.icon;
		labels[0].text = mCottageSkill.name;
		labels[1].text = mCottageSkill.desc;
	}
		
	void OnReturnAction(GameObject sender){
        CloseCurrentPage(true);
	}
}
