/*
 * Enemy sniper weapon that fires a single raycast shot on each FireWeapon call and draws a laser
 * sight with a LineRenderer. Awake parents the model to the hand and links the owner's animator,
 * head-look and EnemyController. LateUpdate aims the head and shows the muzzle flash and sound
 * only on the frame stored in lastFrameShot. The spread narrows shot by shot from StartSpread
 * toward EndSpread and is restored by ResetSpread or by re-enabling while selected.
 */
using UnityEngine;

public class Weapon_Enemy_Sniper : MonoBehaviour, IEnemyWeapon
{
    public Transform WeaponTransform;
    public Transform HandTransform;
    public Transform MuzzleTransform;
    public Transform MuzzleFlash;
    public ParticleEmitter Tracer;
    public float TracerSpeed = 120.0f;
    public Transform LaserTransform;
    public Vector2 StartSpread;
    public Vector2 EndSpread;
    public int Damage = 3;
    public float RateOfFire = 0.5f;
    public float Range = 12.0f;
    public float SpreadStep = 0.01f;
    public string FireAnimationName;
    public LayerMask LayersChecked;
    /// <summary>
    /// Reset only in Awake; FireWeapon does not read it.
    /// </summary>
    float fireRateTimer = 0.0f;
    EnemyController controllerScript;
    Enemy_Animator animatorScript;
    HeadLookController headLook;
    PlayerHealth playerHealth;
    Vector3 actualSpread;
    Vector3 spreadRandom;
    LineRenderer lr;
    /// <summary>
    /// Filled by DrawLaser and exposed through Hit. FireSingleShot uses a local of the same name,
    /// so shots leave this field unchanged.
    /// </summary>
    RaycastHit hit;
    Transform myTransform;
    Transform player;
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

    public RaycastHit Hit
    {
        get
        {
            return hit;
        }
    }

    public bool IsReloading { get; set; }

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

    #endregion

    void Awake()
    {
        myTransform = transform;
        player = GameObject.FindWithTag( "Player" ).transform;
        animatorScript = transform.parent.GetComponent<Enemy_Animator>();
        controllerScript = transform.root.GetComponent<EnemyController>();
        headLook = transform.parent.GetComponent<HeadLookController>();
        lr = GetComponent<LineRenderer>();
        playerHealth = player.GetComponent<PlayerHealth>();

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

        // FireSingleShot runs synchronously, so the flash and sound appear in the LateUpdate of
        // the same frame as the shot.
        if ( lastFrameShot == Time.frameCount )
        {
            MuzzleFlash.eulerAngles = new Vector3( MuzzleFlash.eulerAngles.x, MuzzleFlash.eulerAngles.y, Random.Range( 0.0f, 359.0f ) );
            MuzzleFlash.renderer.enabled = true;

            if ( audio )
            {
                audio.Play();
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

        // Shows the model only while this weapon's own GameObject is active; otherwise the model
        // stays as it was.
        if ( gameObject.activeSelf )
        {
            WeaponTransform.gameObject.SetActive( true );
        }
    }

    void OnDisable()
    {
        // Hides the model whenever the weapon is disabled; the check skips a transform that has
        // already been destroyed.
        if ( WeaponTransform )
        {
            WeaponTransform.gameObject.SetActive( false );
        }
    }

    /// <summary>
    /// No rate check here: every call fires one shot and sets lastFrameShot.
    /// </summary>
    public void FireWeapon()
    {
        FireSingleShot();
    }

    void FireSingleShot()
    {
        // Example: with StartSpread (0.1, 0.1), EndSpread (0.02, 0.02) and SpreadStep 0.01, the
        // first shot uses 0.09 and the spread reaches 0.02 after eight shots, where the clamp
        // holds it.
        actualSpread.Set( actualSpread.x - SpreadStep, actualSpread.y - SpreadStep, 0.0f );
        actualSpread.Set( Mathf.Clamp( actualSpread.x, EndSpread.x, StartSpread.x ), Mathf.Clamp( actualSpread.y, EndSpread.y, StartSpread.y ), 0.0f );
        spreadRandom.Set( Random.Range( -actualSpread.x, actualSpread.x ), Random.Range( -actualSpread.y, actualSpread.y ), 0.0f );
        // The offset is in muzzle-local space and is added to forward, so the ray deviates by up
        // to the current spread on each axis.
        Ray ray = new Ray( MuzzleTransform.position, MuzzleTransform.forward + MuzzleTransform.TransformDirection( spreadRandom ) );
        RaycastHit hit;
        if ( Physics.Raycast( ray, out hit, 100.0f, LayersChecked ) )
        {
            // The tracer is emitted only when the ray hits something on LayersChecked within 100
            // units.
            Tracer.Emit( ray.origin, ray.direction * TracerSpeed, Tracer.minSize, Tracer.maxEnergy, Color.white );

            Quaternion rot = Quaternion.FromToRotation( Vector3.forward, hit.normal );
            if ( hit.collider == player.collider )
            {
                playerHealth.AttackerWeapon = this;
                // One shot deals Damage once. The hit point, direction and shooter position are
                // recorded after the health change.
                playerHealth.AdjustCurrentHealth( -Damage );

                playerHealth.HitPosition = hit.point;
                playerHealth.HitDirection = ray.direction;
                playerHealth.KillerPosition = myTransform.position;
            }
        }

        // Set whether or not the ray hit, so every shot shows the flash.
        lastFrameShot = Time.frameCount;
    }

    public void ResetSpread()
    {
        actualSpread = StartSpread;
    }

    public void DrawLaser()
    {
        // Casts forward with no distance or layer limit; on a miss the line keeps its previous
        // endpoints.
        if ( Physics.Raycast( LaserTransform.position, LaserTransform.forward, out hit ) )
        {
            lr.SetPosition( 0, LaserTransform.position );
            lr.SetPosition( 1, hit.point );
        }
    }
}
