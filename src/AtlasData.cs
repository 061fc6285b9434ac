/*
 * Holds one shared sprite atlas; GetCard_2 returns null until Init runs.
 */
using UnityEngine;

public class AtlasData {

	static UGuiAtlas Card_2 = null;

	public static UGuiAtlas GetCard_2 () {
		return Card_2;
	}

	public static void Init() {

		Card_2 = new UGuiAtlas ( "FengShen/Card2" );
	}
}
