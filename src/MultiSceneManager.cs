/*
 * Scene singleton for multiplayer matches that supplies the stage-number anchor and drives the
 * wind effect. SetWind swaps between a no-wind particle and a wind particle placed at the screen
 * edge the wind blows from, scaling its speed and emission from the wind strength.
 */
using UnityEngine;

public class MultiSceneManager : MonoBehaviour {
    
	public Transform shooterPosition;
	public Transform stageNumberPosition;


	public Transform m_shooterL = null;
	public Transform m_shooterR = null;

	public ParticleSystem windParticle;
    public ParticleSystem noWindParticle;

	public string[] m_animationName;

    public float windMultiply = 1.0f;
    private float windValue = 0.0f;

	public bool isFollowCamera = true;
	public bool isRandom = true;

	public static MultiSceneManager Instance;

	void Awake()
	{
		// The first instance to wake keeps the static slot and any later one destroys its own
		// GameObject; OnDestroy clears the slot only when its owner goes.
		if(Instance == null)
		{
			Instance = this;
		}
		else if(Instance != this)
		{
			Destroy(gameObject);
		}
	}
	
	void OnDestroy()
	{
		if(Instance != null)
		{
			if(Instance == this)
			{
				Instance = null;
			}
		}
	}
	
    void Start()
    {   
    }

    public Vector3 GetStageNumberPosition() {
        // Returns the zero vector when no anchor is assigned.
        if(stageNumberPosition != null) {
            return stageNumberPosition.position;
        }
        return Vector3.zero;
    }

	public void SetWind(float wind = 0.0f)
    {
        windValue = wind;

        if (windParticle != null) {
            if (wind == 0.0f)
            {
				windParticle.gameObject.SetActive(false);
                if (noWindParticle != null) {
                    noWindParticle.gameObject.SetActive(true);
                }
          }
            else
            {
                if (noWindParticle != null) {
                    noWindParticle.gameObject.SetActive(false);
                }
                Vector3 viewPoint = Vector3.zero;
                Vector3 wPoint = windParticle.transform.position;

                // Positive wind moves the emitter to the left viewport edge (x 0) and negative
                // wind to the right edge (x 1), keeping its y and z; the depth passed is minus the
                // camera's z.
                if (wind > 0.0f) {
                    viewPoint = Camera.main.ViewportToWorldPoint(new Vector3(0.0f, 0.5f, -Camera.main.transform.position.z));
                    wPoint.x = viewPoint.x;
                    windParticle.transform.position = wPoint;
                } else {
                    viewPoint = Camera.main.ViewportToWorldPoint(new Vector3(1.0f, 0.5f, -Camera.main.transform.position.z));
                    wPoint.x = viewPoint.x;
                    windParticle.transform.position = wPoint;
				}
				
				// The sign carries through, so wind -2 with windMultiply 1.5 gives a start speed
				// of -3.
				windParticle.startSpeed = wind * windMultiply;

				// Emission grows with strength: |wind| 3 gives 6 and |wind| 2 gives 3, while
				// |wind| 1 would give 0, so it is bumped to 1.
				var rate = (Mathf.Abs(wind) - 1) * 3 ;
				if(rate == 0)
					rate = 1;
				windParticle.SetEmissionRate(rate);
				windParticle.gameObject.SetActive(true);
            }
        }
    }
}
