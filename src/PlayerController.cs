using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One character of a two-player match (online or nearby; the manager that is live decides which).
/// SetTurn tells whether it is this player's character. On this player's turn a drag aims and the
/// release plays the shot clip, whose Shot calls ShootBall; the ball's velocity is set and the match's
/// wind is in force through gravity. The shot is sent to the opponent as PLAY, whose replay is
/// ShotWithDir. A ball that hits the other character (the physics message on this object) costs
/// health, and a character at zero health ends the match.
/// </summary>
public class PlayerController : MonoBehaviour
{
    public MultiShotAnimation m_shotAnimation;
    public Collider m_collider;
    public Rigidbody m_ball;
    public Color m_myBallColor = new Color(1f, 1f, 1f);
    public Color m_opBallColor = new Color(1f, 0.3f, 0.3f);

    // Character parts, as CharacterDummy has them.
    public MeshFilter m_stick;
    public MeshFilter m_head;
    public MeshFilter m_body;
    public List<MeshFilter> m_bodyParts;
    public float m_originHeadPosY = 0.57f;

    // The character's bar: health fill, head, flag and turn timer.
    public Image m_imageHealth;
    public Image m_imageHead;
    public Image m_imageFlag;
    public Image m_imageTimer;

    // Boost marks (item 1, 2, 3), the power effect and the emoticons over the head.
    public GameObject[] m_items;
    public GameObject m_powerPar;
    public GameObject[] m_emoticons;
    public float m_emoticonTime = 2f;

    // The aim guide: dots along the path the ball would take.
    public Transform[] m_guideDots;
    public int m_guideCount = 3;
    public int m_itemGuideCount = 3;
    public float m_guideStep = 0.1f;

    public float m_maxHealth = 100f;
    public float m_damage = 20f;
    public float m_damagePerLevel = 2f;
    public float m_turnTime = 20f;
    public float m_shotDelay = 0.3f;
    public float m_flightTime = 3f;
    public float m_afterHitTime = 1f;
    public float m_dragPower = 0.05f;
    public float m_maxPower = 20f;
    public float m_minDrag = 20f;

    public float health;
    public bool isMyCharacter;
    public bool isFirstTurn;
    public bool isGameOver;
    // Sum of the equipped item levels; each level adds one guide dot.
    public int m_plusLine;

    bool m_item1;
    bool m_item2;
    bool m_item3;
    int m_stickLevel = 1;
    float m_bodyPosY;

    bool m_isTimerOn;
    float m_timeLeft;

    bool m_isAiming;
    Vector3 m_dragStart;

    bool m_isShooting;
    bool m_isFlying;
    int m_shotId;
    Vector3 m_shotDir;
    int m_shotWind;
    Action m_onShotEnd;

    Vector3 m_ballLocalPos;

    void Awake()
    {
        m_ballLocalPos = m_ball.transform.localPosition;
        health = m_maxHealth;
    }

    void Update()
    {
        UpdateTimer();

        if (!CanAim())
        {
            if (m_isAiming)
            {
                m_isAiming = false;
                ShowGuide(Vector3.zero);
            }
            return;
        }

        // Pulling back from the press point aims the other way; the farther, the stronger.
        if (Input.GetMouseButtonDown(0))
        {
            m_isAiming = true;
            m_dragStart = Input.mousePosition;
        }

        if (m_isAiming && Input.GetMouseButton(0))
        {
            ShowGuide(GetAim(Input.mousePosition));
        }

        if (m_isAiming && Input.GetMouseButtonUp(0))
        {
            m_isAiming = false;
            ShowGuide(Vector3.zero);

            // A drag shorter than m_minDrag is no shot.
            Vector3 aim = GetAim(Input.mousePosition);
            if (aim != Vector3.zero)
            {
                Fire(aim);
            }
        }
    }

    bool CanAim()
    {
        return isMyCharacter && m_isTimerOn && !m_isShooting && !isGameOver && !MultiStatic.s_isWaitingMessage;
    }

    Vector3 GetAim(Vector3 mousePosition)
    {
        Vector3 drag = m_dragStart - mousePosition;
        drag.z = 0f;
        if (drag.magnitude < m_minDrag)
        {
            return Vector3.zero;
        }
        return drag.normalized * Mathf.Min(drag.magnitude * m_dragPower, m_maxPower);
    }

    /// <summary>
    /// A zero aim hides the guide. Otherwise 3 dots plus one per m_plusLine, plus 3 with boost 1,
    /// are placed along the path under the current gravity, wind included.
    /// </summary>
    void ShowGuide(Vector3 aim)
    {
        int count = 0;
        if (aim != Vector3.zero)
        {
            count = m_guideCount + m_plusLine + (m_item1 ? m_itemGuideCount : 0);
        }
        Vector3 start = m_ball.transform.position;

        for (int i = 0; i < m_guideDots.Length; i++)
        {
            m_guideDots[i].gameObject.SetActive(i < count);
            if (i < count)
            {
                float t = (i + 1) * m_guideStep;
                m_guideDots[i].position = start + aim * t + Physics.gravity * (0.5f * t * t);
            }
        }
    }

    // ----- Turn and timer -----

    /// <summary>
    /// isMyTurn is true when this character's turns are this player's, so it decides isMyCharacter.
    /// The left character has isFirstTurn and shoots first. The colliders start as they are on this
    /// player's turn: this player's own one off, the target's on.
    /// </summary>
    public void SetTurn(bool isMyTurn)
    {
        isMyCharacter = isMyTurn;
        m_isAiming = false;
        SetCollider(!isMyTurn);
    }

    public void InitTimer()
    {
        m_isTimerOn = false;
        m_timeLeft = m_turnTime;
        m_imageTimer.fillAmount = 1f;
        m_imageTimer.gameObject.SetActive(false);
    }

    /// <summary>
    /// Starts this character's turn: its countdown runs and the turn's wind is put in force and shown.
    /// </summary>
    public void StartTimer()
    {
        if (isGameOver)
        {
            return;
        }
        m_timeLeft = m_turnTime;
        m_isTimerOn = true;
        m_imageTimer.fillAmount = 1f;
        m_imageTimer.gameObject.SetActive(true);
        ApplyWind(GetWindValue());
    }

    /// <summary>
    /// When this player's turn runs out, the turn passes with an empty shot. The opponent's timer
    /// only counts down here; their own side passes their turn.
    /// </summary>
    void UpdateTimer()
    {
        if (!m_isTimerOn)
        {
            return;
        }
        m_timeLeft -= Time.deltaTime;
        m_imageTimer.fillAmount = Mathf.Clamp01(m_timeLeft / m_turnTime);
        if (m_timeLeft <= 0f)
        {
            m_isTimerOn = false;
            if (isMyCharacter && !m_isShooting && !isGameOver)
            {
                m_isAiming = false;
                ShowGuide(Vector3.zero);
                Fire(Vector3.zero);
            }
        }
    }

    // ----- Shots -----

    /// <summary>
    /// This player's shot: the turn passes at once, the shot clip plays and its Shot calls ShootBall.
    /// A zero aim passes the turn without a ball.
    /// </summary>
    void Fire(Vector3 aim)
    {
        MultiStatic.s_isWaitingMessage = true;
        SetTurnMarks(false);
        ShotWithDir(aim, null);
    }

    /// <summary>
    /// A shot along target: this player's from Fire, or the opponent's replayed from its PLAY
    /// message, whose wind in force is the one before the message's next wind. onShotEnd runs when
    /// the shot ends, unless it ended the match.
    /// </summary>
    public void ShotWithDir(Vector3 target, Action onShotEnd)
    {
        InitTimer();

        m_isShooting = true;
        m_onShotEnd = onShotEnd;
        m_shotDir = target;
        m_shotWind = GetWindValue();
        StartCoroutine(PlayShot(m_shotId));
    }

    /// <summary>
    /// The wait stands in for the clip's event at the moment of the swing. A passed turn has no
    /// swing.
    /// </summary>
    IEnumerator PlayShot(int shotId)
    {
        bool isPass = m_shotDir == Vector3.zero;
        if (!isPass)
        {
            m_shotAnimation.PlayAnimation(m_shotDir.x < 0f, m_bodyPosY);
        }
        yield return new WaitForSeconds(m_shotDelay);

        if (shotId != m_shotId)
        {
            yield break;
        }
        if (isPass)
        {
            ShootBall();
        }
        else
        {
            m_shotAnimation.Shot();
        }
    }

    /// <summary>
    /// Sends this player's shot as PLAY, moves the stage and launches the ball with the turn's wind.
    /// The shot ends when the ball hits a character, or after m_flightTime when it hits nothing.
    /// </summary>
    public void ShootBall()
    {
        if (!m_isShooting || m_isFlying)
        {
            return;
        }

        SetWind(m_shotWind);
        SetMapAnimation();

        if (isMyCharacter)
        {
            SendPlay();
        }

        if (m_shotDir == Vector3.zero)
        {
            EndShot();
            return;
        }

        m_isFlying = true;
        m_ball.transform.localPosition = m_ballLocalPos;
        m_ball.gameObject.SetActive(true);
        m_ball.isKinematic = false;
        m_ball.velocity = m_shotDir;
        LookAtBall(m_ball.transform);

        StartCoroutine(EndShotAfter(m_flightTime, m_shotId));
    }

    /// <summary>
    /// x, y and z are the shot's launch vector as strings, w the wind of the next turn (drawn here
    /// like the handshake's: 1 to 3 either way) and h this shooter's health fill.
    /// </summary>
    void SendPlay()
    {
        int nextWind = UnityEngine.Random.Range(1, 4);
        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            nextWind *= -1;
        }
        SetWindValue(nextWind);

        JSONObject value = new JSONObject(JSONObject.Type.OBJECT);
        value.AddField("x", m_shotDir.x.ToString(CultureInfo.InvariantCulture));
        value.AddField("y", m_shotDir.y.ToString(CultureInfo.InvariantCulture));
        value.AddField("z", m_shotDir.z.ToString(CultureInfo.InvariantCulture));
        value.AddField("w", nextWind);
        value.AddField("h", (health / m_maxHealth).ToString(CultureInfo.InvariantCulture));

        JSONObject protocol = new JSONObject(JSONObject.Type.OBJECT);
        protocol.AddField("MessageType", "PLAY");
        protocol.AddField("Value", value);

        byte[] data = Encoding.UTF8.GetBytes(protocol.Print(false));
        if (MultiManager.Instance != null)
        {
            Multiplay.Instance.OnSendMessageToAll(true, data);
        }
        else if (NearByPlay.Instance != null)
        {
            NearByPlay.Instance.OnSendMessageToAll(true, data);
        }
    }

    IEnumerator EndShotAfter(float delay, int shotId)
    {
        yield return new WaitForSeconds(delay);
        if (shotId == m_shotId)
        {
            EndShot();
        }
    }

    /// <summary>
    /// The ball comes back, the heads stop following it and the other side's timer starts. Nothing
    /// passes on once the match is over.
    /// </summary>
    void EndShot()
    {
        if (!m_isShooting)
        {
            return;
        }
        m_isShooting = false;
        m_isFlying = false;
        m_shotId++;

        ResetBall();
        StopLookAtBall(m_ball.transform);

        Action callback = m_onShotEnd;
        m_onShotEnd = null;
        if (IsMatchOver())
        {
            return;
        }
        SetTimer(isFirstTurn);
        if (callback != null)
        {
            callback();
        }
    }

    // ----- Hits and health -----

    void OnCollisionEnter(Collision c)
    {
        OnHitBy(c.gameObject);
    }

    /// <summary>
    /// Only the other character's ball in flight counts, and only while this collider is on. The ball
    /// stops, and the shot ends after m_afterHitTime so the damage clip can play.
    /// </summary>
    void OnHitBy(GameObject hitObject)
    {
        PlayerController shooter = GetOther();
        if (shooter == null || !shooter.m_isFlying || hitObject != shooter.m_ball.gameObject)
        {
            return;
        }
        if (!m_collider.enabled)
        {
            return;
        }

        shooter.m_isFlying = false;
        shooter.m_ball.velocity = Vector3.zero;
        int shotId = ++shooter.m_shotId;

        TakeDamage(shooter.GetDamage());

        shooter.StartCoroutine(shooter.EndShotAfter(m_afterHitTime, shotId));
    }

    /// <summary>
    /// 20 a hit, 2 more for each stick level above 1, doubled by boost 2.
    /// </summary>
    float GetDamage()
    {
        float damage = m_damage + (m_stickLevel - 1) * m_damagePerLevel;
        if (m_item2)
        {
            damage *= 2f;
        }
        return damage;
    }

    /// <summary>
    /// Boost 3 halves the damage taken. At zero health the die clip plays and, if the match is not
    /// over yet on this side, this side ends it: the opponent is told its result and this side's
    /// result is shown. Once over, a later message or hit changes nothing.
    /// </summary>
    void TakeDamage(float damage)
    {
        if (health <= 0f)
        {
            return;
        }
        if (m_item3)
        {
            damage *= 0.5f;
        }
        // What is left below a hundredth (a fill read back from a message) counts as nothing.
        float left = health - damage;
        if (left < 0.01f)
        {
            left = 0f;
        }
        SetFillAmount(left / m_maxHealth);

        if (health > 0f)
        {
            m_shotAnimation.PlayDamageAnimation(m_bodyPosY);
            return;
        }

        health = 0f;
        m_shotAnimation.PlayDieAnimation();

        if (IsMatchOver())
        {
            return;
        }

        bool isWin = !isMyCharacter;
        if (MultiManager.Instance != null)
        {
            // The message's value is the receiver's result.
            if (isWin)
            {
                Multiplay.Instance.OnSendLoseMessageAll();
            }
            else
            {
                Multiplay.Instance.OnSendWinMessageAll();
            }
            MultiManager.Instance.ShowGameOver(isWin);
        }
        else if (NearByManager.Instance != null)
        {
            if (isWin)
            {
                NearByPlay.Instance.OnSendLoseMessageAll();
            }
            else
            {
                NearByPlay.Instance.OnSendWinMessageAll();
            }
            NearByManager.Instance.ShowGameOver(isWin);
        }
    }

    bool IsMatchOver()
    {
        PlayerController other = GetOther();
        return isGameOver || (other != null && other.isGameOver);
    }

    public void InitHealth()
    {
        SetFillAmount(1f);
    }

    /// <summary>
    /// amount is the health bar's fill, 0 to 1.
    /// </summary>
    public void SetFillAmount(float amount)
    {
        health = amount * m_maxHealth;
        m_imageHealth.fillAmount = amount;
    }

    /// <summary>
    /// Readies the character for a new round: no shot, no aim, no emoticon, timer stopped, ball in
    /// hand and collider on.
    /// </summary>
    public void Init()
    {
        isGameOver = false;
        m_isShooting = false;
        m_isFlying = false;
        m_isAiming = false;
        m_onShotEnd = null;
        m_shotId++;
        StopAllCoroutines();

        ResetBall();
        HideEmoticon();
        ShowGuide(Vector3.zero);
        InitTimer();
        SetCollider(true);
    }

    void ResetBall()
    {
        m_ball.velocity = Vector3.zero;
        m_ball.isKinematic = true;
        m_ball.transform.localPosition = m_ballLocalPos;
    }

    public void SetGameOver()
    {
        isGameOver = true;
        m_isTimerOn = false;
        m_isAiming = false;
        ShowGuide(Vector3.zero);
        WindZero();
    }

    public void SetCollider(bool enable)
    {
        m_collider.enabled = enable;
    }

    // ----- Boosts and emoticons -----

    public void InitItems()
    {
        SetItem1(false);
        SetItem2(false);
        SetItem3(false);
        SetPowerPar(false);
    }

    /// <summary>
    /// Boost 1: a longer aim guide.
    /// </summary>
    public void SetItem1(bool isOn)
    {
        m_item1 = isOn;
        ShowItem(0, isOn);
    }

    /// <summary>
    /// Boost 2: double damage.
    /// </summary>
    public void SetItem2(bool isOn)
    {
        m_item2 = isOn;
        ShowItem(1, isOn);
    }

    /// <summary>
    /// Boost 3: half the damage taken.
    /// </summary>
    public void SetItem3(bool isOn)
    {
        m_item3 = isOn;
        ShowItem(2, isOn);
    }

    void ShowItem(int index, bool isOn)
    {
        m_items[index].SetActive(isOn);
    }

    public void SetPowerPar(bool isOn)
    {
        m_powerPar.SetActive(isOn);
    }

    public void SetEmoticon(int index)
    {
        HideEmoticon();
        if (index >= 0 && index < m_emoticons.Length)
        {
            m_emoticons[index].SetActive(true);
            CancelInvoke("HideEmoticon");
            Invoke("HideEmoticon", m_emoticonTime);
        }
    }

    void HideEmoticon()
    {
        for (int i = 0; i < m_emoticons.Length; i++)
        {
            m_emoticons[i].SetActive(false);
        }
    }

    // ----- Looks -----

    /// <summary>
    /// The head sits 0.57 above the body anchor plus the body offset, as in CharacterDummy.
    /// </summary>
    public void SetCharacterHead(int index, float posY)
    {
        List<Mesh> heads = CharacterManager.Instance.m_heads;
        if (index >= 0 && index < heads.Count)
        {
            m_head.mesh = heads[index];
        }
        // -100 is a body with no offset (CharacterItem): the character stays where it stands.
        if (posY != -100)
        {
            Vector3 pos = m_head.transform.parent.localPosition;
            m_head.transform.parent.localPosition = new Vector3(pos.x, m_originHeadPosY + posY, pos.z);
        }
    }

    /// <summary>
    /// A negative body offset also selects the small shot and damage clips.
    /// </summary>
    public void SetCharacterBody(int index, float posY)
    {
        m_bodyPosY = posY;

        CharacterManager manager = CharacterManager.Instance;
        if (index >= 0 && index < manager.m_bodies.Count)
        {
            m_body.mesh = manager.m_bodies[index];
        }
        if (index >= 0 && index < manager.m_bodiesParts.Count)
        {
            List<Mesh> parts = manager.m_bodiesParts[index];
            for (int i = 0; i < m_bodyParts.Count && i < parts.Count; i++)
            {
                m_bodyParts[i].mesh = parts[i];
            }
        }
        if (posY != -100)
        {
            Vector3 pos = m_body.transform.parent.localPosition;
            m_body.transform.parent.localPosition = new Vector3(pos.x, posY, pos.z);
        }
    }

    /// <summary>
    /// The stick's level adds to the damage of this character's shots.
    /// </summary>
    public void SetCharacterStick(int index, int level)
    {
        m_stickLevel = Mathf.Max(1, level);

        List<Mesh> sticks = CharacterManager.Instance.m_sticks;
        if (index >= 0 && index < sticks.Count)
        {
            m_stick.mesh = sticks[index];
        }
    }

    public void SetHeadImage(int index)
    {
        List<Sprite> images = CharacterManager.Instance.m_headImages;
        if (index >= 0 && index < images.Count)
        {
            m_imageHead.sprite = images[index];
        }
    }

    public void SetFlagImage(string countryCode)
    {
        if (!string.IsNullOrEmpty(countryCode))
        {
            m_imageFlag.sprite = Resources.Load<Sprite>(string.Format("Flags/{0}", countryCode));
        }
    }

    public void SetInitAnimation()
    {
        m_shotAnimation.InitAnimation(m_bodyPosY);
    }

    public void SetBallColor()
    {
        m_ball.GetComponent<Renderer>().material.color = isMyCharacter ? m_myBallColor : m_opBallColor;
    }

    public void SetLookAtBall(Transform ball)
    {
        m_shotAnimation.ball = ball;
        m_shotAnimation.SetIsShot(true);
    }

    /// <summary>
    /// The head stops following the ball and the pose resets. The managers skip a fallen character.
    /// </summary>
    public void InitLookAtBall(Transform ball)
    {
        m_shotAnimation.ball = ball;
        m_shotAnimation.InitAnimation(m_bodyPosY);
    }

    // ----- The live manager (online or nearby) -----

    PlayerController GetOther()
    {
        PlayerController left = null;
        PlayerController right = null;
        if (MultiManager.Instance != null)
        {
            left = MultiManager.Instance.m_leftCharacter;
            right = MultiManager.Instance.m_rightCharacter;
        }
        else if (NearByManager.Instance != null)
        {
            left = NearByManager.Instance.m_leftCharacter;
            right = NearByManager.Instance.m_rightCharacter;
        }
        return left == this ? right : left;
    }

    int GetWindValue()
    {
        if (MultiManager.Instance != null)
        {
            return MultiManager.Instance.GetWindValue();
        }
        if (NearByManager.Instance != null)
        {
            return NearByManager.Instance.GetWindValue();
        }
        return 0;
    }

    void SetWindValue(int wind)
    {
        if (MultiManager.Instance != null)
        {
            MultiManager.Instance.SetWindValue(wind);
        }
        else if (NearByManager.Instance != null)
        {
            NearByManager.Instance.SetWindValue(wind);
        }
    }

    void SetWind(float wind)
    {
        if (MultiManager.Instance != null)
        {
            MultiManager.Instance.SetWind(wind);
        }
        else if (NearByManager.Instance != null)
        {
            NearByManager.Instance.SetWind(wind);
        }
    }

    /// <summary>
    /// The wind goes into gravity and the stage, and the top panel shows one wind object a step,
    /// turned the way the wind blows.
    /// </summary>
    void ApplyWind(int wind)
    {
        SetWind(wind);

        GameObject[] marks = MultiTopPanel.Instance.m_wind;
        for (int i = 0; i < marks.Length; i++)
        {
            marks[i].SetActive(i < Mathf.Abs(wind));
            Vector3 scale = marks[i].transform.localScale;
            scale.x = Mathf.Abs(scale.x) * (wind < 0 ? -1f : 1f);
            marks[i].transform.localScale = scale;
        }
    }

    void WindZero()
    {
        if (MultiManager.Instance != null)
        {
            MultiManager.Instance.WindZero();
        }
        else if (NearByManager.Instance != null)
        {
            NearByManager.Instance.WindZero();
        }
    }

    void SetMapAnimation()
    {
        if (MultiManager.Instance != null)
        {
            MultiManager.Instance.SetMapAnimation();
        }
        else if (NearByManager.Instance != null)
        {
            NearByManager.Instance.SetMapAnimation();
        }
    }

    void SetTimer(bool isFirst)
    {
        if (MultiManager.Instance != null)
        {
            MultiManager.Instance.SetTimer(isFirst);
        }
        else if (NearByManager.Instance != null)
        {
            NearByManager.Instance.SetTimer(isFirst);
        }
    }

    /// <summary>
    /// Both characters follow the ball in flight.
    /// </summary>
    void LookAtBall(Transform ball)
    {
        if (MultiManager.Instance != null)
        {
            MultiManager.Instance.SetLookAtBall(ball);
        }
        else if (NearByManager.Instance != null)
        {
            NearByManager.Instance.SetLookAtBall(ball);
        }
    }

    void StopLookAtBall(Transform ball)
    {
        if (MultiManager.Instance != null)
        {
            MultiManager.Instance.InitLookAtBall(ball);
        }
        else if (NearByManager.Instance != null)
        {
            NearByManager.Instance.InitLookAtBall(ball);
        }
    }

    void SetTurnMarks(bool isMyTurn)
    {
        GameObject myTurn = null;
        GameObject opTurn = null;
        if (MultiManager.Instance != null)
        {
            myTurn = MultiManager.Instance.m_myTurn;
            opTurn = MultiManager.Instance.m_opTurn;
        }
        else if (NearByManager.Instance != null)
        {
            myTurn = NearByManager.Instance.m_myTurn;
            opTurn = NearByManager.Instance.m_opTurn;
        }
        myTurn.SetActive(isMyTurn);
        opTurn.SetActive(!isMyTurn);
    }
}
