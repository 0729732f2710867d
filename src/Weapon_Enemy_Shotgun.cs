/*
 * Enemy shotgun that fires bursts of raycast pellets toward the owner's current target and damages
 * the player on a hit. Awake links the weapon to its owner's animator, head-look and
 * EnemyController, and parents the model to the hand. FireWeapon paces shots with a countdown and
 * starts the FireSingleShot coroutine, which spreads the pellets over more than one frame.
 * LateUpdate shows the muzzle flash and sound on the frame the burst completes.
 */
using System.Collections;
using UnityEngine;

public class Weapon_Enemy_Shotgun : MonoBehaviour, IEnemyWeapon
{
    public Transform WeaponTransform;
    public Transform HandTransform;
    public Transform MuzzleTransform;
    public Transform MuzzleFlash;
    public ParticleEmitter Tracer;
    public float TracerSpeed = 100.0f;
    public int Damage = 3;
    public int BucksPerShot = 7;
    public float RateOfFire = 0.5f;
    public float Range = 12.0f;
    public Vector2 StartSpread;
    public Vector2 EndSpread;
    public float SpreadStep = 0.01f;
    public string FireAnimationName;
    public LayerMask LayersChecked;
    /// <summary>
    /// Counts down by Time.deltaTime in FireWeapon; a shot is allowed only once it drops below
    /// zero.
    /// </summary>
    float fireRateTimer = 0.0f;
    EnemyController controllerScript;
    Enemy_Animator animatorScript;
    HeadLookController headLook;
    PlayerHealth playerHealth;
    Vector3 actualSpread;
    Vector3 spreadRandom;
    Transform myTransform;
    Transform player;
    /// <summary>
    /// Frame on which the last burst completed; LateUpdate compares it with Time.frameCount so the
    /// flash shows only on that frame.
    /// </summary>
    int lastFrameShot = -1;

    #region Properties

    public float FireRate
    {
        get
        {
            return RateOfFire;
        }
        set
        {
            RateOfFire = value;
        }
    }

    public float AttackRange
    {
        get
        {
            return Range;
        }
        set
        {
            Range = value;
        }
    }

    public string ShootAnimationName
    {
        get
        {
            return FireAnimationName;
        }
        set
        {
            FireAnimationName = value;
        }
    }

    public EnemyController ControllerScript
    {
        get
        {
            return controllerScript;
        }
        set
        {
            controllerScript = value;
        }
    }

    public bool IsReloading { get; set; }

    #endregion

    void Awake()
    {
        myTransform = transform;
        player = GameObject.FindWithTag( "Player" ).transform;
        animatorScript = transform.parent.GetComponent<Enemy_Animator>();
        controllerScript = transform.root.GetComponent<EnemyController>();
        headLook = transform.parent.GetComponent<HeadLookController>();
        playerHealth = player.GetComponent<PlayerHealth>();

        // Snapping and parenting the model to the hand makes it follow the hand's animation from
        // here on.
        WeaponTransform.position = HandTransform.position;
        WeaponTransform.rotation = HandTransform.rotation;
        WeaponTransform.parent = HandTransform;
        fireRateTimer = 0.0f;
    }

    void LateUpdate()
    {
        if ( controllerScript.CurrentTarget )
        {
            headLook.target = controllerScript.CurrentTarget.position;
        }
        else
        {
            headLook.target = player.position;
        }

        if ( lastFrameShot == Time.frameCount )
        {
            MuzzleFlash.eulerAngles = new Vector3( MuzzleFlash.eulerAngles.x, MuzzleFlash.eulerAngles.y, Random.Range( 0.0f, 359.0f ) );
            MuzzleFlash.renderer.enabled = true;

            if ( audio )
            {
                audio.Play();
                // Each shot frame restarts the clip and loops it. On other frames looping is
                // switched off, so the current play finishes and then stops.
                audio.loop = true;
            } //end if
        }
        else
        {
            MuzzleFlash.renderer.enabled = false;
            if ( audio )
            {
                audio.loop = false;
            } //end if
        } //end if
    }

    void OnEnable()
    {
        // Only the weapon the controller has selected shows its model and starts again at full
        // spread.
        if ( controllerScript.ActiveWeapon == this )
        {
            actualSpread = StartSpread;
            WeaponTransform.gameObject.SetActive( true );
        }
        else
        {
            WeaponTransform.gameObject.SetActive( false );
        }
    }

    void Start()
    {
        if ( controllerScript.ActiveWeapon == this )
        {
            WeaponTransform.gameObject.SetActive( true );
        }
    }

    public void SelectWeapon()
    {
        animatorScript.ActiveWeapon = this;
        controllerScript.ActiveWeapon = this;

        if ( !WeaponTransform.gameObject.activeSelf )
        {
            WeaponTransform.gameObject.SetActive( true );
        }
    }

    void OnDisable()
    {
        if ( WeaponTransform )
        {
            WeaponTransform.gameObject.SetActive( false );
        }
    }

    public void FireWeapon()
    {
        // The timer starts at 0, so the first call only decrements it and the second call fires.
        // After that, one burst starts each time the countdown passes below zero, and the timer is
        // set back to RateOfFire.
        if ( fireRateTimer < 0.0f )
        {
            MuzzleTransform.LookAt( controllerScript.CurrentTarget );
            animatorScript.IsShooting = true;
            StartCoroutine( FireSingleShot( BucksPerShot ) );
            fireRateTimer = RateOfFire;
        }
        else
        {
            animatorScript.IsShooting = false;
        }

        fireRateTimer -= Time.deltaTime;
    }

    IEnumerator FireSingleShot( int count )
    {
        while ( count > 0 )
        {
            // Each pellet shrinks the spread by SpreadStep, clamped between EndSpread and
            // StartSpread. Example: Start 0.1, End 0.05 and step 0.01 give 0.09, 0.08 and so on
            // down to 0.05. Starting from a zero spread, the clamp lifts it straight to EndSpread.
            actualSpread.Set( actualSpread.x - SpreadStep, actualSpread.y - SpreadStep, 0.0f );
            actualSpread.Set( Mathf.Clamp( actualSpread.x, EndSpread.x, StartSpread.x ), Mathf.Clamp( actualSpread.y, EndSpread.y, StartSpread.y ), 0.0f );
            spreadRandom.Set( Random.Range( -actualSpread.x, actualSpread.x ), Random.Range( -actualSpread.y, actualSpread.y ), 0.0f );
            // The random offset is in muzzle-local space and is added to forward, so a wider
            // spread bends the ray further.
            Ray ray = new Ray( MuzzleTransform.position, MuzzleTransform.forward + MuzzleTransform.TransformDirection( spreadRandom ) );

            // A tracer is emitted for every pellet, whether or not it hits.
            Tracer.Emit( ray.origin, ray.direction * TracerSpeed, Tracer.minSize, Tracer.maxEnergy, Color.white );
            RaycastHit hit;
            if ( Physics.Raycast( ray, out hit, 100, LayersChecked ) )
            {
                Quaternion rot = Quaternion.FromToRotation( Vector3.up, hit.normal );
                if ( hit.collider == player.collider )
                {
                    playerHealth.AttackerWeapon = this;
                    // Damage applies per pellet, so 7 pellets at 3 damage can remove up to 21
                    // health in one burst. The hit details are assigned after the health change.
                    playerHealth.AdjustCurrentHealth( -Damage );

                    playerHealth.HitPosition = hit.point;
                    playerHealth.HitDirection = ray.direction;
                    playerHealth.KillerPosition = myTransform.position;
                }
            }

            // With BucksPerShot 7, the pellets for counts 7 to 4 go out in the starting frame and
            // those for 3 to 1 in the next. A yield null resumes before LateUpdate, so
            // lastFrameShot matches that frame's LateUpdate.
            if ( count % 4 == 0 )
            {
                yield return null;
            }
            count--;
        }

        lastFrameShot = Time.frameCount;
    }

    public void ResetSpread()
    {
        actualSpread = StartSpread;
    }
}
