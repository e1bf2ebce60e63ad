/*
 * Hands control of a monster to its MonsterMind when it is triggered.
 */
using UnityEngine;

public class MonsterGreet : Triggerable
{
    private const string greet1 = "left_turn_2";
    private const string greet2 = "right_turn_2";
    private const string idle = "idle";

    private bool triggered = false, startedAnim = false;
    public MonsterMind brain;
    public bool inCharge;
    public float delayBeforeActivation;
    public bool shouldActivateBody = false;

    public Camera zoomerCam;
    public float minFOV;
    public float playerEndRotationY;
    private float playerStartRotationY;
    private float playerCamStartRotationX;

    private float waitTimer;
    private float oneSecTimer;

    private Transform playerTr;
    private Camera playerCam;
    private Animator anim;

    public void Start()
    {
        anim = GetComponent<Animator>();
        waitTimer = 9999999f;
    }

    /// <summary>
    /// Does nothing unless inCharge; otherwise it turns this component off and enables brain, whose
    /// OnEnable sets up the monster and picks its first route, optionally activating this object
    /// too.
    /// </summary>
    public override void Trigger()
    {
        if (!inCharge) return;

        enabled = false;
        brain.enabled = true;
        if (shouldActivateBody) gameObject.SetActive(true);
    }

    private void Update()
    {
        if (!triggered) { return; }
    }
}
