/*
 * Result-screen controller, reached through a lazily found singleton, that switches which buttons
 * show and what the status line reads as the rematch exchange moves on. OnGameOver offers home,
 * rematch and find. OnRematch hides them behind a single leave button while waiting.
 * OnLeftOpponent removes only the rematch option.
 */
using UnityEngine;

using UnityEngine.UI;

public class MultiResultPanel : MonoBehaviour {
	static MultiResultPanel _instance;

	public MultiPlayer m_mySide;
	public MultiPlayer m_opSide;

	public GameObject m_win;
	public GameObject m_lose;
	public Text m_textDescript;

	public GameObject m_home;
	public GameObject m_rematch;
	public GameObject m_find;
	public GameObject m_leftHome;

	public GameObject m_winMe;
	public Text m_textGoldWinMe;
	public GameObject m_winYou;
	public Text m_textGoldWinYou;

	public static MultiResultPanel Instance {
		get {
			// Unity's bool test on the object also treats a destroyed instance as missing, so the
			// panel in a new scene is looked up again; null comes back when none exists.
			if(!_instance){
				_instance = FindObjectOfType(typeof(MultiResultPanel)) as MultiResultPanel;
			}
			return _instance;
		}
	}

	public void OnRematch() {
		m_home.SetActive(false);
		m_rematch.SetActive(false);
		m_find.SetActive(false);
		m_leftHome.SetActive(true);
		m_textDescript.text = "Waiting for opponent's response";
    }

	public void OnOpponentRematch() {
		m_textDescript.text = "Opponent has requested rematch";
	}

	public void OnLeftOpponent() {
		m_textDescript.text = "Opponent has left.";
		m_home.SetActive(true);
		m_rematch.SetActive(false);
		m_find.SetActive(true);
		m_leftHome.SetActive(false);
	}

	public void OnGameOver() {
		m_home.SetActive(true);
		m_rematch.SetActive(true);
		m_find.SetActive(true);
		m_leftHome.SetActive(false);
		m_textDescript.text = "Press button what you want!";
	}
}
