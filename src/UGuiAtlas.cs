/*
 * Loads every sprite under a Resources path into a table keyed by sprite name and returns sprites
 * by name. Clean unloads them and drops the table, so GetSprite can no longer be used after it.
 */
using UnityEngine;
using System.Collections;

public class UGuiAtlas {

	private Hashtable TextureData;

	private Sprite[] List;

	public UGuiAtlas (string atlasPath) {
		   if(TextureData == null) {
			TextureData = new Hashtable();
			InitAtlas( atlasPath );
		}
	}
	
	public Sprite GetSprite (string name) {
		return (Sprite)TextureData[ name ];
	}

	public void InitAtlas ( string atlasPath ) {
		Sprite[] tmpList = Resources.LoadAll<Sprite>(atlasPath);
		for(int i = 0; i < tmpList.Length; i++) {
			// Hashtable.Add throws if two sprites share a name.
			TextureData.Add(tmpList[i].name, tmpList[i]);
		}
	}

	public void Clean () {

		foreach ( DictionaryEntry de in TextureData ) {
			Sprite sprite = ( Sprite) de.Value;
			Resources.UnloadAsset (sprite);
		}
		TextureData.Clear ();
		TextureData = null;
	}

}
