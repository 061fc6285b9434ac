/*
 * Declares a page type that adds nothing to the BaseUI behaviour it inherits.
 */
using UnityEngine;

public class EquipUpgradeResultUI : BaseUI
{
}
