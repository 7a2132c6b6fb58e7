/*
 * Plays a kicker's animations and strikes the ball partway through the kick. Shoot sets Animator
 * triggers and the strike time; Update, once the Shoot-tagged state passes that time outside a
 * transition, plays the sound and calls the ball's DoShot. ShouldReset reports a finished kick
 * back in Idle.
 */
using UnityEngine;

public class SoccerPlayer : MonoBehaviour
{
    public AudioClip ShootSound = null;

    private Animator _animator = null;
    private bool _didShot = false;
    private bool _didMiss = false;
    private bool _isShooting = false;
    /// <summary>
    /// Normalized time of the Shoot-tagged state at which the ball is struck.
    /// </summary>
    private float _doShotTime = 0.5f;

    public bool IsShooting
    {
        get
        {
            return _isShooting;
        }
    }

	// Use this for initialization
	void Start ()
    {
        _animator = GetComponent<Animator>();
	}

    // Update is called once per frame
    void Update()
    {
        AnimatorStateInfo lCurrentStateInfo = _animator.GetCurrentAnimatorStateInfo(0);
        if (!_animator.IsInTransition(0))
        {
            if (lCurrentStateInfo.IsTag("Shoot"))
            {
                // _didShot limits the strike to one per Shoot call, since normalizedTime stays
                // past the threshold on later frames.
                if (!_didShot && lCurrentStateInfo.normalizedTime > _doShotTime)
                {
                    _didShot = true;

                    audio.PlayOneShot(ShootSound);
                    
                    // Kick the ball
                    SoccerGame.Instance().Ball.DoShot();

                    _isShooting = false;
                }
            }
            else if (lCurrentStateInfo.IsTag("Idle"))
            {
                if (_didMiss)
                {
                    _didMiss = false;
                }
            }
        }
    }

    public void Shoot()
    {
        _didMiss = false;
        _didShot = false;
        _animator.SetTrigger("Shoot");
        // A target above height 1.0 or a swerving ball counts as high, e.g. y = 1.4 sets Strike
        // and strikes at 0.32.
        bool lHighShot = (SoccerGame.Instance().Ball.TargetPosition.y > 1.0f || SoccerGame.Instance().Ball.HasSwerve);
        _animator.SetBool("Strike", lHighShot);

        _doShotTime = (lHighShot) ? 0.32f : 0.5f;

        _isShooting = true;
    }

    public void OnMiss()
    {
        // Fires Miss only once until Idle or a new Shoot clears the flag.
        if (!_didMiss)
        {
            _didMiss = true;
            _animator.SetTrigger("Miss");
        }
    }

    public void Scored()
    {
        _animator.SetTrigger("Scored");
    }

    public bool ShouldReset()
    {
        AnimatorStateInfo lCurrentStateInfo = _animator.GetCurrentAnimatorStateInfo(0);

        return lCurrentStateInfo.IsTag("Idle") && _didShot;
    }

    public void Reset()
    {
        // _animator stays null until Start runs.
        if (_animator)
        {
            _animator.SetTrigger("SetIdle");
        }
    }
}
