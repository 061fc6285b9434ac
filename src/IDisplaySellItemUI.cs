/*
 * Contract for a UI that filters sellable items of type T by star grade, builds a sell list, sends
 * the sale as an SFS2X ISFSObject and then refreshes the star buttons, bottom buttons and sell
 * info.
 */
using Sfs2X.Entities.Data;
using System.Collections.Generic;
using UnityEngine;

public interface IDisplaySellItemUI<T>
{
	List<T> GetDataSource(int starGrade);	
	void SelectStarGrade(GameObject sender, int starGrade, bool noCheck = false);	
	void UpdateUI(int starGrade);
	void OnSelectAllAction(GameObject sender);	
	void OnSellAction(GameObject sender);	
	void Sell(ISFSObject dt);	
	void HandleSell(ISFSObject dt);	
	void UpdateSellInfo();
	List<T> GetSellList();
	void OnDetailAction(GameObject sender);
	void UpdateStarInfo(int starCount, int cardNum, Transform starsParent, UILabel number);
	void UpdateAllStarButtonState();
	bool CheckStarButtonCanClick(GameObject star);
	void UpdateBottomRegionButtonsState();
	bool CheckButtonCanClick(GameObject button);
}
