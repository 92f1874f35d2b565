/*
 * Holds one discovered Nearby endpoint with its request button and name label.
 */
using UnityEngine;

using UnityEngine.UI;

using GooglePlayGames.BasicApi.Nearby;

public class NearByList : MonoBehaviour {
	public EndpointDetails m_endPoint;
	public Button m_btnRequest;
	public Text m_textName;
}
