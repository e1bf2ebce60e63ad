/*
 * Shows or hides each of three floors by toggling all its renderers and lamp objects; floor
 * indices 0, 1 and 2 follow the order of the floors array. NeedFloor sets all three at once, and
 * Start's defaults rely on Awake having already built the per-floor lists.
 */
using UnityEngine;

public class FloorsManager : MonoBehaviour {

	static FloorsManager _instance;

    public static FloorsManager Instance
	{
		get
		{
			if (_instance == null)
				_instance = FindObjectOfType<FloorsManager>();
			return _instance;
		}
	}
    public GameObject[] floors;

    private Renderer[][] f_renders;
    private GameObject[][] f_lamps;

    private bool f2;
    private bool f1;
    private bool f0;

    /// <summary>
    /// Setting a flag reapplies it to every renderer and lamp of that floor, even if the value has
    /// not changed.
    /// </summary>
    private bool f2active { get { return f2; } set { f2 = value; foreach (var r in f_renders[2]) r.enabled = value; foreach (var i in f_lamps[2]) i.SetActive(value); } }
    private bool f1active { get { return f1; } set { f1 = value; foreach (var r in f_renders[1]) r.enabled = value; foreach (var i in f_lamps[1]) i.SetActive(value); } }
    private bool f0active { get { return f0; } set { f0 = value; foreach (var r in f_renders[0]) r.enabled = value; foreach (var i in f_lamps[0]) i.SetActive(value); } }

    /// <summary>
    /// Requires at least three entries in floors; lamps are found through LampLight components but
    /// stored as their GameObjects.
    /// </summary>
    void Awake () {
        f_renders = new Renderer[3][];
        f_lamps = new GameObject[3][];
        for(int i = 0; i < 3; i++) {
            f_renders[i] = floors[i].GetComponentsInChildren<Renderer>();
            var l = floors[i].GetComponentsInChildren<LampLight>();
            f_lamps[i] = new GameObject[l.Length];
            for(var j = 0; j < f_lamps[i].Length; j++) {
                f_lamps[i][j] = l[j].gameObject;
            }
        }
    }

	// Use this for initialization
	void Start () {
        // Begins with floors 2 and 1 visible and floor 0 hidden.
        f2active = true;
        f1active = true;
        f0active = false;
    }
    public void NeedFloor(bool floor0, bool floor1, bool floor2) {
		f2active = floor2;
        f1active = floor1;
        f0active = floor0;
    }
}
