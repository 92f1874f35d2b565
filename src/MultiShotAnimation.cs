/*
 * Plays the shooter's animation clips and aims the lookAtBall transform at the ball in flight.
 * Shot fires the ball through the PlayerController, records the current local rotation and starts
 * tracking. InitAnimation plays a reset clip and stops tracking, after which LateUpdate eases the
 * transform back to the recorded rotation. A negative posY picks the Small clip variants. Each
 * clip is registered on the Animation component under its name the first time it plays.
 */
using UnityEngine;
using System;
using System.Collections;

public class MultiShotAnimation : MonoBehaviour {

	public PlayerController shooter = null;
	public Animation animation = null;

	public AnimationClip GameStartClip = null;
	public AnimationClip	[] GameClearClip = null;
	public AnimationClip GameOverClip = null;
	public AnimationClip ShotRightClip = null;
	public AnimationClip ShotLeftClip = null;
	public AnimationClip ShotResetClip = null;
	public AnimationClip DamageClip = null;


	public AnimationClip ShotRightSmallClip = null;
	public AnimationClip ShotLeftSmallClip = null;
	public AnimationClip ShotResetSmallClip = null;
	public AnimationClip DamageSmallClip = null;

	public AnimationClip DieClip = null;

	/// <summary>
	/// LateUpdate turns this transform; its local rotation at Start and at each Shot is the rest
	/// pose it returns to.
	/// </summary>
	public Transform lookAtBall = null;
	public Transform ball = null;
	public float damping = 6.0f;
	public bool smooth = true;
	bool isStart = false;
	bool isShot = false;
	private Quaternion targetRotation;
	
	void Awake()
	{
	}

	void OnDestroy()
	{
		
	}

	public void SetIsShot(bool value){
		isShot = value;
	}
	/// <summary>
	/// Runs after all Update calls, so the ball has already moved this frame.
	/// </summary>
	void LateUpdate ()
	{
		if(isShot == true){

			if (ball != null && lookAtBall != null){

		 if (smooth){
 					// Look at and dampen the rotation
               var rotation = Quaternion.LookRotation(ball.position - lookAtBall.position);
               // Each frame covers deltaTime times damping of the remaining angle, e.g. 6 * 1/60 =
               // 0.1 at 60 fps, so the turn eases in rather than snapping.
               lookAtBall.rotation = Quaternion.Slerp(lookAtBall.rotation, rotation, Time.deltaTime * damping);
            }
            else{
				lookAtBall.LookAt(ball);
                }
						} 
		}
		else{
			
		
		 	if(lookAtBall != null)
			 {
                     lookAtBall.localRotation = Quaternion.Slerp(lookAtBall.localRotation, targetRotation, Time.deltaTime * damping);
             }

		}
		
	}

	void Start()
	{
		// Freezing rotation keeps the physics engine from rotating the transform against the
		// manual aiming.
		if(lookAtBall != null && lookAtBall.GetComponent<Rigidbody>()){
		lookAtBall.GetComponent<Rigidbody>().freezeRotation = true;
		}

		if(lookAtBall != null)
		{
			targetRotation = lookAtBall.localRotation;			
		}

		if (GameStartClip != null) {
			StartCoroutine (PlayAnimationAsync (GameStartClip, ()=>{
				}));
		}
	}

	public void InitAnimation(float posY = 0.0f)
	{
		if (posY < 0.0f)
		{
				PlayAnimationProcess (ShotResetSmallClip);
		}
		else
		{
				PlayAnimationProcess (ShotResetClip);
		}

		isShot = false;
	}

	public void PlayAnimation(bool isLeft = false, float posY = 0.0f)
	{
		if(isLeft == false)
		{
			if (posY < 0.0f)
			{
						PlayAnimationProcess (ShotRightSmallClip);
				}
				else
				{
				PlayAnimationProcess (ShotRightClip);
			}
		}
		else
		{
			if (posY < 0.0f)
			{
						PlayAnimationProcess (ShotLeftSmallClip);
				}
				else
				{
				PlayAnimationProcess (ShotLeftClip);
				}
		}
	}
	
	private void HoleIn(Action callback)
	{
		if (animation != null && GameClearClip != null && GameClearClip.Length > 0)
		{
			StartCoroutine(PlayAnimationAsync(GameClearClip[UnityEngine.Random.Range(0,GameClearClip.Length)], callback));
		} 
		else 
		{
			if (callback != null)
			{
				callback();
			}
		}
	}

	public void PlayDamageAnimation (float posY )
	{
		if (posY < 0.0f)
		{
			PlayAnimationProcess (DamageSmallClip);
		}
		else
		{
			PlayAnimationProcess (DamageClip);
		}
	}
	
	
	public void PlayDieAnimation()
	{
		if(ball != null){
			// Clearing ball makes LateUpdate skip tracking, so the transform holds its pose while
			// the die clip plays.
			ball = null;
		}

		PlayAnimationProcess (DieClip);
	}

	public void PlayDieAnimation(Action callback)
	{
		if (animation != null && DieClip != null)
		{
			StartCoroutine(PlayAnimationAsync(DieClip, callback));
		} 
		else 
		{
			if (callback != null)
			{
				callback();
			}
		}
	}
	
	private void GameOver()
	{
		PlayAnimationProcess (GameOverClip);
	}

    public void Shot() {
		if(shooter !=  null) {
			shooter.ShootBall();
			if(lookAtBall != null)
			{
				targetRotation = lookAtBall.localRotation;
			}
			isShot = true;
		}
    }

	public void PlayAnimationProcess(AnimationClip clip)
	{
		if (animation != null && clip != null) {
			// The lookup is by name, so a different clip that shares a name with one already added
			// plays the registered clip.
			if( animation.GetClip(clip.name) == null)
				animation.AddClip (clip, clip.name);
			animation.Play (clip.name);
		}
	}

	IEnumerator PlayAnimationAsync(AnimationClip clip, Action callback)
	{
		if (animation != null
		    && clip != null)
		{
            PlayAnimationProcess(clip);
        
            // Waits while any clip on the component plays, not only this one, so a clip started in
            // the meantime delays the callback.
            while(animation.isPlaying)
            {
                yield return null;
            }
        
		}
		
		// With no component or no clip there is no yield, so the callback runs at once inside
		// StartCoroutine.
		if (callback != null)
		{
			callback();

			callback = null;
		}
    }
}
