/*
 * Drives a NavMeshAgent monster that patrols random doors, keys and hideouts on one floor, chases
 * the player on sight, on a nearby sound or on late door openings, opens doors, pauses between
 * actions and kills the player in catch range. Update is a priority chain checked once per frame:
 * relaxing, then chasing, then door opening, then patrol checks, each returning early.
 * currentActionTimer is one countdown shared by all these states. The nurse variant adds a
 * five-flag sequence that follows the player behind an opened door, checks a hideout, waits ten
 * seconds and returns to it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;

public class MonsterMind : MonoBehaviour
{
    /// <summary>
    /// Selects the route set in GetAllRoutePoints; values other than 0, 1 or 2 leave it empty, and
    /// PlayerChangeFloor overwrites it.
    /// </summary>
    public int myMainFloor;
    public float checkPlayerWhileChasingPeriod;
    public float newRouteSwitchPeriod;
    public float patrolSpeed;
    public float chaseSpeed;
    [Range(0f, 1f)]
    public float chanceToRevealHidingPlayer;
    public float maxPlayerHidingTime;
    public bool watchOnMe;
    public bool opensDoorWhileChasing;
    public float timeToOpenDoorWhileChasing;
    [Range(0f, 1f)]
    public float chanceToOpenDoorWhilePatroling;
    public bool checksEveryOpenRoom;
    public bool closesDoorWhileExitingRoom;
    public bool closesDoorWhilePassingBy;
    public bool fakesOpeningTheDoor;
    public float noticeSoundDistance;

    public bool iAmNurse = false;
    /// <summary>
    /// Nurse flags: [0] opening a door after losing the player, [1] that door opened, [2] the
    /// player was found hiding in the chosen hideout, [3] the ten-second timer started, [4]
    /// returning to that hideout. Assigning a new array resets the sequence.
    /// </summary>
    private bool[] nurseStates;
    private Transform realHideoutInsideThisRoom;
    private float tenSecondsTimer;

    private const float relaxTime = 2f;
    private const float lookUpPeriod = 1f;
    private const float distanceToCatchPlayer = 1.5f;

    public List<Transform> allThePossibleRoutePoints;
    private DoorScript particularDoorForNewRoute;
    /// <summary>
    /// A patrol roll to open a door happens once per door, until a different door is approached.
    /// </summary>
    private DoorScript doorWhichJustTriedToOpenWhilePatroling;
    private DoorScript openDoorWhichAlreadyInspecting;

    /// <summary>
    /// Holds the relax time, the chase re-check period, the door-opening delay or the route time
    /// limit, depending on which flag is set.
    /// </summary>
    private float currentActionTimer = 0f;
    private float constantLookUpTimer = 0f;
    private bool canSeePlayer;
    private bool isChasingPlayer;
    private bool isRelaxing;
    private bool isOpeningTheDoor;

    private Transform player;
    private Animator anim;
    private NavMeshAgent myAgent;
    private MonsterVision myVision;
    private MonsterTriggers myTriggers;

    private void OnDisable()
    {
    }

    /// <summary>
    /// Components are looked up before CheckIfSeePlayer and MakeNewRoute use them, and route points
    /// are gathered before MakeNewRoute picks one; each enable adds the listeners again.
    /// </summary>
    private void OnEnable()
    {
        player = GameObject.FindGameObjectWithTag("Player").transform;
        FindObjectOfType<MinimapScript>().initEnemy();
        myAgent = GetComponent<NavMeshAgent>();
        anim = GetComponent<Animator>();
        myVision = GetComponentInChildren<MonsterVision>();
        myTriggers = GetComponentInChildren<MonsterTriggers>();

        PlayerAudio.Instance.SubscribeMonsterEars(this);
        MinimapManager.Instance.AddListenerToChangeFloor(this);
        DoorsManager.Instance.AddListenerDoorOpen(OpenDoorTransform);

        if (iAmNurse) nurseStates = new bool[5];

        GetAllRoutePoints(true);
        CheckIfSeePlayer();
        if (!canSeePlayer) MakeNewRoute();
    }

    private void GetAllRoutePoints(bool isTraversing)
    {
        allThePossibleRoutePoints = new List<Transform>();
        if (myMainFloor == 2)
        {
            allThePossibleRoutePoints.AddRange(DoorsManager.Instance.doors2.Select(d => d.transform));
            allThePossibleRoutePoints.AddRange(KeysManager.Instance.keys2.Select(d => d.transform));
            allThePossibleRoutePoints.AddRange(HideoutManager.Instance.hideouts2);
        }
        if (myMainFloor == 1)
        {
            allThePossibleRoutePoints.AddRange(DoorsManager.Instance.doors1.Select(d => d.transform));
            allThePossibleRoutePoints.AddRange(KeysManager.Instance.keys1.Select(d => d.transform));
            allThePossibleRoutePoints.AddRange(HideoutManager.Instance.hideouts1);
        }
        if (myMainFloor == 0)
        {
            allThePossibleRoutePoints.AddRange(DoorsManager.Instance.doors0.Select(d => d.transform));
            allThePossibleRoutePoints.AddRange(KeysManager.Instance.keys0.Select(d => d.transform));
            allThePossibleRoutePoints.AddRange(HideoutManager.Instance.hideouts0);
        }
    }

    /// <summary>
    /// Called through MinimapManager with the player's new floor; the current destination is kept
    /// and the new set is used from the next route.
    /// </summary>
    public void PlayerChangeFloor(int i)
    {
        Debug.Log("Сменился этаж   поменял   возможные позиции движения" + i);
        myMainFloor = i;
        GetAllRoutePoints(true);
    }

    public void OpenDoorTransform(Transform tr)
    {
        Debug.Log("Открыта открыта    позиция " + tr.position);
        // Door openings start a chase, and stop any relaxing, only after 120 seconds since the
        // level loaded.
        if (Time.timeSinceLevelLoad > 120f)
        {
            // The timer makes Update re-check sight after checkPlayerWhileChasingPeriod while the
            // monster walks to the door.
            isChasingPlayer = true;
            isRelaxing = false;
            currentActionTimer = checkPlayerWhileChasingPeriod;
            myAgent.speed = chaseSpeed;
            myAgent.SetDestination(tr.position);
        }
    }

    public void NoticeSound()
    {
        // No sight is needed: with noticeSoundDistance 10, a player 8 units away draws a chase to
        // the spot where they stand now.
        if (Vector3.Distance(player.position, transform.position) < noticeSoundDistance)
        {
            isChasingPlayer = true;
            isRelaxing = false;
            currentActionTimer = checkPlayerWhileChasingPeriod;
            myAgent.speed = chaseSpeed;
            myAgent.SetDestination(player.position);
        }
    }

    private void CheckIfSeePlayer()
    {
        // A sighting sets one destination, the player's current spot, which is refreshed only by
        // the next periodic check; seeing the player again drops a nurse sequence started at a
        // door.
        canSeePlayer = myVision.CheckForPlayer(visionCheck: false);
        if (canSeePlayer)
        {
            isChasingPlayer = true;
            currentActionTimer = checkPlayerWhileChasingPeriod;
            myAgent.speed = chaseSpeed;
            myAgent.SetDestination(player.position);
            isRelaxing = false;
            if (iAmNurse && nurseStates[0]) nurseStates = new bool[5];
        }
    }

    /// <summary>
    /// Picks a random destination by shuffling. After a door was opened, it picks a point behind
    /// that door instead: a key whose pathFromOperatingRoom holds the door, or a hideout whose
    /// nearestDoor is that door.
    /// </summary>
    private void MakeNewRoute()
    {
        myAgent.speed = patrolSpeed;
        // The return to the hideout takes the route alone.
        if (iAmNurse && nurseStates[4])
        {
            myAgent.SetDestination(realHideoutInsideThisRoom.position);
            currentActionTimer = newRouteSwitchPeriod;
            constantLookUpTimer = lookUpPeriod;
            return;
        }
        // The first route after the player was found in the hideout starts the ten-second wait.
        if(iAmNurse && nurseStates[2] && !nurseStates[3]) { tenSecondsTimer = 10f; nurseStates[3] = true; }
        if (particularDoorForNewRoute == null)
        {
            myAgent.SetDestination(allThePossibleRoutePoints.OrderBy(
                (random) => Random.Range(0f, 1f)).First().position);
            currentActionTimer = newRouteSwitchPeriod;
            constantLookUpTimer = lookUpPeriod;
        }
        else
        {
            Debug.Log("выбираем точку за дверью");
            IEnumerable<Transform> routePointsBehindDoor = allThePossibleRoutePoints.Where((point) => 
                    (point.GetComponent<DoorScript>() == null
                    && (point.GetComponent<KeyScript>() != null
                         && point.GetComponent<KeyScript>().pathFromOperatingRoom.Contains(particularDoorForNewRoute)
                         || point.GetComponent<HideoutScript>() != null
                            && point.GetComponent<HideoutScript>().nearestDoor == particularDoorForNewRoute)));
            Transform particularRoutePoint = null;
            if (routePointsBehindDoor.Count() > 0)
                particularRoutePoint = routePointsBehindDoor.OrderBy((random) => Random.Range(0f, 1f)).First();
            // Right after the nurse's door opened, a hideout behind it replaces the earlier pick
            // when one exists; if nothing was found at all, the sequence resets.
            if (iAmNurse && nurseStates[1] && !nurseStates[2])
            {
                routePointsBehindDoor = allThePossibleRoutePoints.Where((point) =>
                        (point.GetComponent<DoorScript>() == null
                        && point.GetComponent<KeyScript>() == null
                        && (point.GetComponent<HideoutScript>() != null
                            && point.GetComponent<HideoutScript>().nearestDoor == particularDoorForNewRoute)));
                if (routePointsBehindDoor.Count() > 0)
                    particularRoutePoint = routePointsBehindDoor.OrderBy((random) => Random.Range(0f, 1f)).First();
                if (particularRoutePoint == null) { Debug.Log("сброс медсестры, причина: в помещении нет укрытий"); nurseStates = new bool[5]; }
            }
            // Clearing the door first makes the fallback call below take the random branch, so the
            // recursion stops after one level.
            particularDoorForNewRoute = null;
            if (particularRoutePoint != null)
            {
                // Kept for the arrival check and for the later return trip.
                if (iAmNurse) realHideoutInsideThisRoom = particularRoutePoint;
                myAgent.SetDestination(particularRoutePoint.position);
                currentActionTimer = newRouteSwitchPeriod;
                constantLookUpTimer = lookUpPeriod;
            }
            else MakeNewRoute();
        }
    }

    /// <summary>
    /// Stops the agent; Update counts the time down and then calls MakeNewRoute. A time of 10000 s
    /// freezes the monster after a kill.
    /// </summary>
    private void Relax(float time = relaxTime)
    {
        myAgent.ResetPath();
        anim.SetBool("Walking", false);
        isRelaxing = true;
        currentActionTimer = time;
    }

    private bool CheckDistanceToPlayer()
    {
        // A hiding player is never caught by distance alone.
        return !PlayerTriggers.Instance.isHiding &&
            Vector3.Distance(transform.position, player.position) < distanceToCatchPlayer;
    }

    private void Update()
    {
        if (isRelaxing)
        {
            if (currentActionTimer >= 0f)
            {
                currentActionTimer -= Time.deltaTime;
                if (currentActionTimer <= 0f)
                {
                    MakeNewRoute();
                    isRelaxing = false;
                }
            }
            return;
        }
        anim.SetBool("Walking", true);
        anim.speed = 1f;
        anim.SetFloat("Speed", myAgent.velocity.magnitude);

        // Closed doors in the way are opened in every state except relaxing.
        if (myTriggers.approachingTheDoorFromInside ||
            myTriggers.approachingTheDoorFromOutside)
        {
            if (!myTriggers.isDoorOpened)
            {
                if (!myTriggers.DoorInteract(openingMode: true))
                    Debug.LogError("Монстр не может выйти из комнаты! Как он оказался в запертой комнате?");
            }
        }

        if (isChasingPlayer)
        {
            // A catch needs no invincibility booster, a non-hiding player within 1.5 units and a
            // sighting; the long Relax holds the monster in place after the death.
            if (!PlayerBoosters.Instance.invincible_on && CheckDistanceToPlayer() && myVision.CheckForPlayer(visionCheck: false))
            {
                Relax(10000f);
                watchOnMe = true;
                anim.SetFloat("Speed", 0f);
                PlayerMovement.Instance.Die();
                UIManager.Instance.CauseOfDeath("Neighbour reached you");
                return;
            }
            if (currentActionTimer >= 0f)
            {
                currentActionTimer -= Time.deltaTime;
                if (currentActionTimer <= 0f) CheckIfSeePlayer();
            }
            // Reaching the last known spot ends the chase: a closed door in front leads to a timed
            // opening if allowed, or to a 3-second fake pause, and otherwise to a 2-second rest.
            if (!myAgent.hasPath && !myAgent.pathPending)
            {
                isChasingPlayer = false;
                if (myTriggers.approachingTheDoorFromOutside &&
                    !myTriggers.isDoorOpened && opensDoorWhileChasing)
                {

                    currentActionTimer = timeToOpenDoorWhileChasing;
                    isOpeningTheDoor = true;
                    if (iAmNurse) nurseStates[0] = true;
                }
                else if (myTriggers.approachingTheDoorFromOutside &&
                    !myTriggers.isDoorOpened && fakesOpeningTheDoor)
                {
                    Relax(3f);
                }
                else
                {
                    Relax();
                }
            }
            return;
        }
        
        if (isOpeningTheDoor)
        {
            if (currentActionTimer >= 0f)
            {
                currentActionTimer -= Time.deltaTime;
                if (currentActionTimer <= 0f)
                {
                    // A successful opening makes the next route, chosen after the one-second
                    // pause, go behind this door; a failed opening ends a nurse sequence.
                    if (myTriggers.DoorInteract(openingMode: true))
                    {
                        particularDoorForNewRoute = myTriggers.GetTheDoor();
                        if (iAmNurse && nurseStates[0]) nurseStates[1] = true;
                    }
                    else if (iAmNurse && nurseStates[0]) nurseStates = new bool[5];
                    isOpeningTheDoor = false;
                    Relax(lookUpPeriod);
                }
            }
            return;
        }

        // Example: with a chance of 0.3, each new door gets a 30% roll; the timer of 0 makes the
        // opening branch act on the next frame with no delay. Values up to 0.001 switch this off.
        if (chanceToOpenDoorWhilePatroling > 0.001f && myTriggers.approachingTheDoorFromOutside && !myTriggers.isDoorOpened &&
            myTriggers.GetTheDoor() != doorWhichJustTriedToOpenWhilePatroling)
        {

            doorWhichJustTriedToOpenWhilePatroling = myTriggers.GetTheDoor();
            if (Random.Range(0f, 1f) < chanceToOpenDoorWhilePatroling)
            {
                currentActionTimer = 0f;
                isOpeningTheDoor = true;
                return;
            }
        }

        // Every lookUpPeriod (1 s) of patrolling, the monster checks for the player, and that
        // frame skips the remaining checks.
        if (constantLookUpTimer >= 0f)
        {
            constantLookUpTimer -= Time.deltaTime;
            if (constantLookUpTimer <= 0f)
            {
                constantLookUpTimer = lookUpPeriod;
                CheckIfSeePlayer();
                return;
            }
        }
        // A route that lasts longer than newRouteSwitchPeriod is cut short with a rest and then a
        // new route.
        if (currentActionTimer >= 0f)
        {
            currentActionTimer -= Time.deltaTime;
            if (currentActionTimer <= 0f)
            {
                Relax();
                return;
            }
        }

        // After the ten seconds, the nurse heads back to the same hideout through the early branch
        // in MakeNewRoute.
        if (iAmNurse && nurseStates[3] && tenSecondsTimer > 0f)
        {
            tenSecondsTimer -= Time.deltaTime;
            if (tenSecondsTimer <= 0f)
            {
                nurseStates[4] = true;
                MakeNewRoute();
                return;
            }
        }

        // On arrival, the nurse's first visit checks that the player is really hiding in the
        // chosen hideout, and the return trip ends the sequence; any arrival then rests.
        if (!myAgent.hasPath && !myAgent.pathPending)
        {
            if (iAmNurse && nurseStates[1] && !nurseStates[2])
            {
                if (PlayerTriggers.Instance.placeOfHiding != null &&
                    PlayerTriggers.Instance.placeOfHiding.transform == realHideoutInsideThisRoom)
                {
                    nurseStates[2] = true;
                }
                else { Debug.Log("сброс медсестры, причина: игрок по факту не был в укрытии при первой проверке"); nurseStates = new bool[5]; }
            }
            if (iAmNurse && nurseStates[4]) { nurseStates = new bool[5]; }
            Relax();
        }
    }

    public void CheckHideout(GameObject hideout)
    {
        // Only the hideout the player is in can be searched, and only while neither booster is
        // active.
        if (!PlayerTriggers.Instance.isHiding
            || PlayerBoosters.Instance.invincible_on || PlayerBoosters.Instance.invisible_on
            || PlayerTriggers.Instance.placeOfHiding != hideout.GetComponentInParent<HideoutScript>())
            return;

        // Example: with maxPlayerHidingTime 5 and chanceToRevealHidingPlayer 0.4, a player hiding
        // for 6 s dies on 40% of calls; a returning nurse skips the time limit. A limit near 0
        // picks the second message.
        if (PlayerTriggers.Instance.timeOfHiding > maxPlayerHidingTime || (iAmNurse && nurseStates[4]))
        {
            if (Random.Range(0f, 1f) < chanceToRevealHidingPlayer)
            {
                Relax(10000f);
                watchOnMe = true;
                anim.SetFloat("Speed", 0f);
                PlayerMovement.Instance.Die();
                UIManager.Instance.CauseOfDeath(maxPlayerHidingTime > 0.01f
                    ? "monster discovered your hideout\ndon't sit in a place for too long"
                    : "monster discovered your hideout\nhideouts are not effective against it\ntry different ways to escape");
            }
        }
    }
}
