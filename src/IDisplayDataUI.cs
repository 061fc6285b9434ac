/*
 * Contract for a UI that lists items of type T and reacts to item selection.
 */
using System.Collections.Generic;
using UnityEngine;

public interface IDisplayDataUI<T>
{
	void Initialize(bool isResetSelection);	
	List<T> GetDataSource();	
	void Display(bool isReset);	
	void ResetPos();	
	void DisplaySelectedItemInfo();	
	void OnSelectAction(GameObject sender);
}
