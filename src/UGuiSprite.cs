/*
 * Component that only stores a UGuiAtlas reference through its atlas property.
 */
using UnityEngine;

public class UGuiSprite : MonoBehaviour {

	UGuiAtlas mAtlas;

	public UGuiAtlas atlas{
		get {
			return mAtlas;
		}

		set {
			if ( mAtlas != value ) {
				mAtlas = value;
			}
		}
	}
}
