/*
 * Button that scrolls the map to a 1-based level number, raised to at least 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuideButton : Button {

	
	public void OnMoveMap(int mapNumber)
	{
		if (mapNumber < 1) {
			mapNumber = 1;
		}
		MapController.Instance.MoveMapToLevel (mapNumber - 1, 5f);
	}

}
