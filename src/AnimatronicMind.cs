/*
 * Drives an enemy on a NavMeshAgent through reactive streams that Start sets up once. The enemy
 * patrols a shuffled room list, opens doors it faces, confirms a sighting before chasing, gives up
 * after losing sight, and kills the player at close range. Shared locals and fields decide which
 * streams act: target switches patrol to chase, freeze halts movement and sight handling after a
 * catch, and checkPending serialises sight confirmations. Every subscription is tied to this
 * component with AddTo, so all of them end together.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Linq;
using System;
using UniRx;
using UniRx.Triggers;

public class AnimatronicMind : MonoBehaviour
{
    public AnimatronicConfig config;
    private NavMeshAgent agent;

    private MonsterVision vision;

    private RoomScript[] myPath = null;

    [SerializeField] private System.Collections.Generic.List<GameObject> m_rageIndicators;
    [SerializeField] private Collider m_sensor;

    private Transform target;

    private Animator anim;
    private ReactiveProperty<bool> facingDoor;
    private bool freeze = false;

    private UniRx.CompositeDisposable disposables;

    private void Start ()
    {
        agent = GetComponent<NavMeshAgent>();
        vision = GetComponentInChildren<MonsterVision>();
        anim = GetComponentInChildren<Animator>();
        // Shuffles the rooms once by sorting on random keys, fixing this enemy's patrol order for
        // its lifetime.
        myPath = GameManager.Instance.gameRooms.OrderBy(_ => UnityEngine.Random.value).ToArray();
        agent.speed = config.Speed;
        this.SetRage(false);
        
        // Fires each second only while there is no target and the agent is idle or within three
        // agent radii of its path end, so patrol never overrides a chase.
        Observable.Timer(TimeSpan.Zero, TimeSpan.FromSeconds(1)).Where(a => !target && (!agent.hasPath || (agent.pathEndPosition - transform.position).magnitude < (agent.radius * 3f))).Subscribe(x =>
        {
            // x counts every timer tick, including filtered ones, so the room is the tick count
            // modulo room count: with 5 rooms, tick 7 picks index 2.
            long roomIndex = x % myPath.Length;
            NavMeshHit hit;
            // Snaps the room position to the navmesh within 3 units (area mask 1); on failure the
            // tick is skipped and a later tick picks another index.
            if (!NavMesh.SamplePosition(myPath[roomIndex].transform.position, out hit, 3f, 1))
            {
                return;
            }
            agent.SetDestination(hit.position);
            print("to " + myPath[roomIndex].gameObject.name);
        }).AddTo(this);

        // While a target exists, re-paths every half second to the navmesh point nearest the
        // target's current position.
        Observable.Interval(TimeSpan.FromSeconds(0.5f)).Where(_ => target).Subscribe(_ =>
        {
            NavMeshHit hit;
            if (NavMesh.SamplePosition(target.position, out hit, 3f, 1))
            {
                agent.SetDestination(hit.position);
            }
        }).AddTo(this);

        // hitInfo is captured and shared: the raycast writes it, and the following selectors and
        // the door subscriber read it on the same tick.
        RaycastHit hitInfo = new RaycastHit();
        // Emits the closed door within 1.5 units ahead on the "doors" layer, or null; open doors
        // count as null, and DistinctUntilChanged reports each newly faced door once.
        var doorAhead = Observable.Interval(TimeSpan.FromSeconds(0.2f))
            .Select(a => Physics.Raycast(new Ray(vision.transform.position, vision.transform.forward), out hitInfo, 1.5f, LayerMask.GetMask("doors")))
            .Select(fnd => fnd ? hitInfo.collider.GetComponentInParent<CubePizzaDoor>() : null).Select(door => !door || door.State ? null : door)
            .DistinctUntilChanged();

        // doorAhead is built on a cold Interval, so this subscription and facingDoor each run
        // their own raycast timer writing the same hitInfo.
        doorAhead
            .Subscribe(door =>
            {
                if (!door)
                {
                    return;
                }
                door.State = true;
                // Copies the collider now, because later raycast ticks overwrite hitInfo before
                // the sensor exits the door.
                var dCol = hitInfo.collider;
                if (config.closesDoorsBehind)
                {
                    // Closes this door the first time the sensor trigger leaves its collider;
                    // Take(1) ends the watch after that one exit.
                    m_sensor.OnTriggerExitAsObservable().Where(c => c.Equals(dCol)).Take(1).Subscribe(_ =>
                    {
                        print("DOORCLOSE");
                        door.State = false;
                    }).AddTo(this);
                }
            }).AddTo(this);

        // True while a closed door is ahead; the cast relies on Unity's object-to-bool conversion
        // for null and destroyed doors.
        facingDoor = doorAhead.Select(x => (bool)x).ToReactiveProperty(false).AddTo(this);

        var sightTicks = Observable.Interval(TimeSpan.FromSeconds(0.25f));

        // Zeroes velocity each frame while facing a closed door or after a catch, so the enemy
        // waits for the door and stays put during the jump animation.
        Observable.EveryUpdate()
            .Where(_ => facingDoor.Value || freeze)
            .Subscribe(_ =>
            {
                agent.velocity = Vector3.zero;
            }).AddTo(this);

        // Catch needs sight, an active target, no invincibility and distance under the catch
        // radius, which grows 2.5× while PlayerMovement is disabled (1 → 2.5); Take(1) makes it
        // fire once.
        sightTicks
            .Select(a => vision.CheckForPlayer(false)).Where(see => see && target && !PlayerBoosters.Instance.invincible_on && (PlayerMovement.Instance.transform.position - transform.position).magnitude < config.playerCatchDistance * (PlayerMovement.Instance.enabled ? 1f : 2.5f)).Take(1)
            .Subscribe(_ =>
            {
                freeze = true;
                PlayerMovement.Instance.cameraTarget = vision.transform;
                PlayerMovement.Instance.Die();
                anim.SetBool("Jump", true);
            }).AddTo(this);

        // Only one delayed sight confirmation runs at a time; new sight ticks are ignored until it
        // resolves.
        bool checkPending = false;
        sightTicks.Select(_ => vision.CheckForPlayer(false)).Where(_ => !freeze && !checkPending).Subscribe(seePlayer =>
        {
            // A sighting turns into a chase only if the player is still visible one second later;
            // hiding or invisibility blocks it from starting.
            if (seePlayer && !target && !PlayerTriggers.Instance.isHiding && !PlayerBoosters.Instance.invisible_on)
            {
                checkPending = true;
                print(gameObject.name+" saw player");
                Observable.ReturnUnit().Delay(TimeSpan.FromSeconds(1f)).Subscribe(_ =>
                {
                    checkPending = false;
                    if (vision.CheckForPlayer(false))
                    {
                        print(gameObject.name+" become agressive");
                        SetRage(true);
                        target = GameObject.FindGameObjectWithTag("Player").transform;
                    }
                }).AddTo(this);

            }
            // With a target, losing sight or invisibility starts a countdown of lostPlayerTime
            // (0.5 s when invisible), after which the target is dropped if the player is still
            // unseen.
            if(!seePlayer || PlayerBoosters.Instance.invisible_on)
            {
                if(target)
                {
                    checkPending = true;
                    print(gameObject.name+" cant see player");
                    Observable.ReturnUnit().Delay(TimeSpan.FromSeconds(PlayerBoosters.Instance.invisible_on ? 0.5f : config.lostPlayerTime)).Subscribe(_ =>
                    {
                        checkPending = false;
                        if(!vision.CheckForPlayer(false) || PlayerBoosters.Instance.invisible_on)
                        {
                            SetRage(false);
                            target = null;
                            print(gameObject.name+" lost player");
                        }
                    }).AddTo(this);
                }
            }
        }).AddTo(this);


        // The sensor only redirects the agent to where the player stood; it does not set target,
        // so patrol can resume once the agent arrives.
        m_sensor.OnTriggerEnterAsObservable().Where(a => !freeze && !target).Select(c => c.GetComponentInParent<PlayerMovement>()).Subscribe(player =>
        {
            if (!player || PlayerTriggers.Instance.isHiding || PlayerBoosters.Instance.invisible_on || PlayerBoosters.Instance.silent_on)
            {
                return;
            }
            agent.SetDestination(player.transform.position);
            print(gameObject.name+" sensed player");
        }).AddTo(this);

        float desiredanimspeed = 0f;
        // Animation speed is the step moved per fixed frame over the expected step, clamped to
        // 0..1, then smoothed: speed 2 and fixedDeltaTime 0.02 expect 0.04, so a 0.02 move gives
        // 0.5, and lerping from 0 yields 0.15.
        transform.ObserveEveryValueChanged(x => x.position, FrameCountType.FixedUpdate).Pairwise().Select(pos => Mathf.Clamp01((pos.Current - pos.Previous).magnitude / (config.Speed * Time.fixedDeltaTime))).Subscribe(x =>
        {
            desiredanimspeed = Mathf.Lerp(desiredanimspeed, x, 0.3f);
            anim.SetFloat("Speed", desiredanimspeed);
        }).AddTo(this);
    }

    /// <summary>
    /// Shows or hides every rage indicator together.
    /// </summary>
    private void SetRage(bool active)
    {
        m_rageIndicators.ForEach(x =>
        {
            x.SetActive(active);
        });
    }
}
