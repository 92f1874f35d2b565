using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows one achievement row: medal progress over a block of 20 maps and, once all 20 are
/// collected, a one-time gold reward.
/// </summary>
public class ButtonInit : MonoBehaviour
{
    public GameObject m_imageCheck;
    public GameObject m_imageClear;
    public GameObject m_dot;
    public Image m_imageCool;
    public Button m_btnReward;
    public Text m_textMedal;
    public int m_index;

    private void Start()
    {
        // 초기화.
        m_imageCheck.SetActive(false);
        m_imageClear.SetActive(false);
        m_dot.SetActive(false);
        m_imageCool.fillAmount = 0;
        m_btnReward.gameObject.SetActive(false);
        m_textMedal.text = "<color=#FF6363FF>0</color>/20";

        // 업적에 대한 맵을 기준으로 입수한 메달 정보 확인.
        int medalCount = 0;
        // Row m_index covers map entries m_index*20 to m_index*20+19; for example row 2 reads
        // entries 40 to 59.
        for (int i = m_index * 20; i < (m_index * 20) + 20; i++)
        {
            int medalIndex = Static.s_mapData[i].GetMedalIndex();
            // Only a medal index above 1 counts as collected.
            if (medalIndex > 1)
            {
                medalCount++;
            }
        }

        // 게이지 설정.
        m_imageCool.fillAmount = medalCount / 20f;
        // The fill is medalCount / 20, so 15 medals give 0.75. With no medals the text keeps its red
        // zero default.
        if (medalCount > 0)
        {
            m_textMedal.text = string.Format("<color=#FF6363FF>{0}</color>/20", medalCount);
        }

        // 입수한 메달이 20개인 경우 보상버튼 노출.
        if (medalCount == 20)
        {
            // The title guide dot is lit only while this reward is still unclaimed.
            if (!Static.s_achieveData[m_index])
            {
                if (TitleUI.Instance != null) TitleUI.Instance.m_guideDot.SetActive(true);
            }
            m_btnReward.gameObject.SetActive(true);
            m_dot.SetActive(true);

            // 버튼에 대한 이벤트 할당.
            m_btnReward.onClick.AddListener(() =>
            {
                // Each click adds 1000 gold and saves. The button is hidden right after, so the
                // reward is paid once.
                Static.s_goldCount += 1000;
                Static.SaveUserData();

                // 골드 텍스트 갱신.
                TitleUI.Instance.m_textGold.text = Static.s_goldCount.ToString("N0");
                m_btnReward.gameObject.SetActive(false);
                m_imageClear.SetActive(true);
                m_dot.SetActive(false);

                // 업적에 대한 업적 이력 갱신.
                Static.s_achieveData[m_index] = true;
                Static.SaveAchieveData();

                // 모든 보상을 완료할 수 있도록
                // 미완료 상태인 항목이 있는지 확인 후 경고 숨기기.
                bool isRewardable = false;
                // Scans the sibling rows; the guide dot is hidden only when no ButtonInit sibling
                // still shows its dot.
                for (int i = 0; i < transform.parent.childCount; i++)
                {
                    if (transform.parent.GetChild(i).GetComponent<ButtonInit>() != null &&
                        transform.parent.GetChild(i).GetComponent<ButtonInit>().m_dot.activeSelf)
                    {
                        isRewardable = true;
                        break;
                    }
                }

                if (!isRewardable && TitleUI.Instance != null) TitleUI.Instance.m_guideDot.SetActive(false);
            });
        }

        // 업적 이력 상태 갱신.
        if (Static.s_achieveData[m_index])
        {
            // This runs after the listener is attached, so an already claimed row ends with the
            // button hidden and the clear image shown.
            m_dot.SetActive(false);
            m_btnReward.gameObject.SetActive(false);
            m_imageClear.SetActive(true);
        }
    }
}
