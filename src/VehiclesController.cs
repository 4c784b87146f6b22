/*
 * Drives one traffic vehicle toward the police checkpoint and settles what happens when it is
 * stopped. Awake rolls a hidden category (RandomSpeed 0 to 4), and that category sets the shown
 * speed, the movement rate, which irregularities are listed once the car is stopped, and which of
 * LetGo, Fine or Arrest pays out. Update moves the car along -z, colors the scanner bar when its
 * fill runs out, and raycasts ahead for the police car. Reaching the police car, hitting spikes or
 * touching the police collider halts every vehicle parented under the GameManager, fills the
 * report texts and, after a delay, opens the punishment menu. The decision methods then remove all
 * of those vehicles.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class VehiclesController : MonoBehaviour
{
    public Text SpeedText;
    /// <summary>
    /// Scanner bar. Update treats a fill of zero or less as the scan finishing, then refills it to
    /// 1.
    /// </summary>
    public Image ScanerProgress;
    public GameObject Transition;
    public GameObject EarnedCoinText;
    /// <summary>
    /// Set once the scan has finished, so the bar color and speed text are applied a single time
    /// per car.
    /// </summary>
    [HideInInspector] public bool Scaned;
    Rigidbody rb;
    /// <summary>
    /// Position captured in Start. The car heads for the point 200 units further along -z at this
    /// x.
    /// </summary>
    Vector3 FirstPos;
    /// <summary>
    /// Category rolled in Awake. Values 0 and 1 share the lowest band, so the odds are 3 in 5 for
    /// the band up to 40, 1 in 5 for 41 to 48 and 1 in 5 for 50 to 64.
    /// </summary>
    int RandomSpeed;
    float speed;
    /// <summary>
    /// World units per second, derived as speed / 3.75. Setting it to zero halts the car in Update.
    /// </summary>
    float MovementSpeed;
    GameManager gameManager;
    ScanerController scanerController;
    IrregularitiesList irregularitiesList;
    /// <summary>
    /// Set when this car is stopped, so the raycast stop in Update does not run a second time.
    /// </summary>
    bool Catch;
    void Awake()
    {
        // The integer overload of Random.Range excludes its maximum, so this yields 0 to 4.
        RandomSpeed = Random.Range(0, 5);
        if (RandomSpeed == 0 || RandomSpeed == 1)
        {
            // Gives 34 to 38. For example, 36 gives MovementSpeed 36 / 3.75 = 9.6 units per
            // second.
            speed = Random.Range(34, 39);
            SpeedText.text = speed.ToString();
            MovementSpeed = speed / 3.75f;
        }
        else if (RandomSpeed == 2)
        {
            speed = 40;
            SpeedText.text = speed.ToString();
            MovementSpeed = speed / 3.75f;
        }
        else if (RandomSpeed == 3)
        {
            // Gives 41 to 48, all of which fall inside the yellow band checked in Update.
            speed = Random.Range(41, 49);
            SpeedText.text = speed.ToString();
            MovementSpeed = speed / 3.75f;
        }
        else if (RandomSpeed == 4)
        {
            // Gives 50 to 64. For example, 60 gives MovementSpeed 16.
            speed = Random.Range(50, 65);
            SpeedText.text = speed.ToString();
            MovementSpeed = speed / 3.75f;
        }
        // Looked up in Awake, so these are set before any trigger or raycast stop uses them.
        // IrregularitiesList must sit on this same object.
        gameManager = FindObjectOfType<GameManager>();
        scanerController = FindObjectOfType<ScanerController>();
        irregularitiesList = GetComponent<IrregularitiesList>();
    }

    private void Start()
    {
        rb = GetComponent<Rigidbody>();
        FirstPos = transform.position;
        transform.GetChild(0).gameObject.transform.GetChild(0).gameObject.SetActive(false);
    }
    // Update is called once per frame
    void Update()
    {
        // The current y is kept, so only x and z converge. MoveTowards does not overshoot, so the
        // car halts at the target point.
        transform.position = Vector3.MoveTowards(transform.position, new Vector3(FirstPos.x, transform.position.y, FirstPos.z - 200f), MovementSpeed * Time.deltaTime);
        if (ScanerProgress.fillAmount <= 0 && Scaned == false)
        {
            // Speeds of 40 and below leave the bar's existing color. Speeds 41 to 48 turn it
            // yellow and 50 or more turn it red, which matches categories 3 and 4.
            if (speed < 50 && speed > 40)
            {
                ScanerProgress.color = Color.yellow;
            }
            if (speed >= 50)
            {
                ScanerProgress.color = Color.red;
            }
            SpeedText.gameObject.SetActive(true);
            ScanerProgress.fillAmount = 1;
            Scaned = true;
        }
        // A point 100 units ahead on -z. Forward minus position below is therefore a ray pointing
        // straight down -z.
        Vector3 Forward = new Vector3(transform.position.x, transform.position.y, transform.position.z - 100);
        Debug.DrawLine(transform.position, Forward, Color.red);
        RaycastHit hit;
        if (Physics.Raycast(transform.position, Forward - transform.position, out hit, 100) && hit.transform.tag == "Police Car" && Catch == false)
        {
            // Set on every frame the police car is in the ray, even while it is still far away.
            gameManager.TargetVehicale = gameObject;
            // Only applies when this car is at or left of the police car on x and less than 35
            // units from it on z. In that case pull-over is cleared and spawning stops.
            if (transform.position.x <= hit.transform.position.x && transform.position.z - hit.transform.position.z < 35)
            {
                scanerController.pullOver = false;
                gameManager.Spawn = false;
                // The actual stop happens within 6 units. For example, at 5.5 units this car and
                // every sibling are frozen.
                if (transform.position.z - hit.transform.position.z <= 6)
                {
                    MovementSpeed = 0;
                    // Each child of the GameManager transform is read as a VehiclesController. A
                    // child without one makes GetComponent return null, and the assignment then
                    // throws.
                    for (int i = 0; i < gameManager.transform.childCount; i++)
                    {
                        gameManager.gameObject.transform.GetChild(i).gameObject.GetComponent<VehiclesController>().MovementSpeed = 0;
                    }
                    StartCoroutine(WaitForTransition());
                    Getirregularities();
                    Catch = true;
                }
            }
        }
    }
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Boundery"))
        {
            // Destroy is deferred to the end of the frame, so the tag checks below still run in
            // this call.
            Destroy(gameObject);
        }
        // Spikes run the same stop as the raycast path, but also start the Animator on the first
        // child and remove the spikes one second later.
        if (other.gameObject.CompareTag("Spikes"))
        {
            gameManager.TargetVehicale = gameObject;
            gameManager.Spawn = false;
            MovementSpeed = 0;
            for (int i = 0; i < gameManager.transform.childCount; i++)
            {
                gameManager.gameObject.transform.GetChild(i).gameObject.GetComponent<VehiclesController>().MovementSpeed = 0;
            }
            transform.GetChild(0).gameObject.GetComponent<Animator>().enabled = true;
            Getirregularities();
            Catch = true;
            StartCoroutine(WaitForTransition());
            Destroy(other.gameObject, 1);
        }
        // Contact with the police car stops the traffic directly, without the distance checks that
        // the raycast path uses.
        if (other.gameObject.CompareTag("Police Car"))
        {
            gameManager.TargetVehicale = gameObject;
            gameManager.Spawn = false;
            MovementSpeed = 0;
            scanerController.pullOver = false;
            for (int i = 0; i < gameManager.transform.childCount; i++)
            {
                gameManager.gameObject.transform.GetChild(i).gameObject.GetComponent<VehiclesController>().MovementSpeed = 0;
            }
            Getirregularities();
            Catch = true;
            StartCoroutine(WaitForTransition());
        }
    }

    /// <summary>
    /// Started by every stop path. WaitForSeconds uses scaled time, so the menu opens 0.75 s after
    /// the stop while timeScale is above zero.
    /// </summary>
    IEnumerator WaitForTransition()
    {
        yield return new WaitForSeconds(0.75f);
        print("111111111111");
        UIData._Instance.ShowAd("noshow");
        gameManager.RandoeCharacter();
        // The transition instance removes itself after one second. The menu and laptop below stay
        // active.
        Destroy(Instantiate(Transition), 1);
        for (int i = 0; i < gameManager.transform.childCount; i++)
        {
            // Hides the first child of each vehicle under the GameManager, the same child whose
            // grandchild Start hid.
            gameManager.gameObject.transform.GetChild(i).gameObject.transform.GetChild(0).gameObject.SetActive(false);
        }
        gameManager.PunishmentMenu.SetActive(true);
        gameManager.Laptop.gameObject.SetActive(true);
        scanerController.gameObject.SetActive(false);
    }

    /// <summary>
    /// Fills the three report slots on the GameManager from this car's IrregularitiesList, choosing
    /// by the category rolled in Awake. Slot backgrounds turn green, yellow or red to signal which
    /// decision (LetGo, Fine or Arrest) pays.
    /// </summary>
    void Getirregularities()
    {
        if (RandomSpeed == 0 || RandomSpeed == 1 || RandomSpeed == 2)
        {
            gameManager.text_1.transform.parent.gameObject.GetComponent<Image>().color = Color.green;
            gameManager.text_2.transform.parent.gameObject.GetComponent<Image>().color = Color.green;
            gameManager.text_3.transform.parent.gameObject.GetComponent<Image>().color = Color.green;
            // Picks are made from a copy, so removing chosen texts leaves the component's own
            // lists intact for later calls.
            List<string> NoIrregularities = new List<string>();
            NoIrregularities.Capacity = irregularitiesList.NoIrregularities.Count;
            for (int i = 0; i < irregularitiesList.NoIrregularities.Count; i++)
            {
                NoIrregularities.Add(irregularitiesList.NoIrregularities[i]);
            }
            // For two-item results the third slot is hidden and its text left as it was; the
            // three-item results show it again.
            gameManager.text_3.gameObject.transform.parent.gameObject.SetActive(false);
            // Needs at least two entries. With an empty list, Random.Range(0, 0) returns 0 and the
            // index throws.
            int v = Random.Range(0, NoIrregularities.Count);
            gameManager.text_1.text = NoIrregularities[v];
            // Remove deletes the first equal string, so if the source holds the same text twice,
            // both slots can show it.
            NoIrregularities.Remove(NoIrregularities[v]);
            gameManager.text_3.gameObject.transform.parent.gameObject.SetActive(false);
            int x = Random.Range(0, NoIrregularities.Count);
            gameManager.text_2.text = NoIrregularities[x];
            NoIrregularities.Remove(NoIrregularities[x]);
        }
        else if (RandomSpeed == 3)
        {
            // Half of the minor cases show two items and half show three.
            int s = Random.Range(0, 2);
            gameManager.text_1.transform.parent.gameObject.GetComponent<Image>().color = Color.yellow;
            gameManager.text_2.transform.parent.gameObject.GetComponent<Image>().color = Color.yellow;
            gameManager.text_3.transform.parent.gameObject.GetComponent<Image>().color = Color.yellow;
            if (s == 0)
            {
                List<string> MinorInfraction = new List<string>();
                MinorInfraction.Capacity = irregularitiesList.MinorInfraction.Count;
                for (int i = 0; i < irregularitiesList.MinorInfraction.Count; i++)
                {
                    MinorInfraction.Add(irregularitiesList.MinorInfraction[i]);
                }
                gameManager.text_3.gameObject.transform.parent.gameObject.SetActive(false);
                int v1 = Random.Range(0, MinorInfraction.Count);
                gameManager.text_1.text = MinorInfraction[v1];
                MinorInfraction.Remove(MinorInfraction[v1]);
                gameManager.text_3.gameObject.transform.parent.gameObject.SetActive(false);
                int v2 = Random.Range(0, MinorInfraction.Count);
                gameManager.text_2.text = MinorInfraction[v2];
                MinorInfraction.Remove(MinorInfraction[v2]);
            }
            else if (s == 1)
            {
                List<string> MinorInfraction = new List<string>();
                MinorInfraction.Capacity = irregularitiesList.MinorInfraction.Count;
                for (int i = 0; i < irregularitiesList.MinorInfraction.Count; i++)
                {
                    MinorInfraction.Add(irregularitiesList.MinorInfraction[i]);
                }
                // This branch draws three texts, so MinorInfraction needs at least three entries.
                gameManager.text_3.gameObject.transform.parent.gameObject.SetActive(true);
                int v1 = Random.Range(0, MinorInfraction.Count);
                gameManager.text_1.text = MinorInfraction[v1];
                MinorInfraction.Remove(MinorInfraction[v1]);
                int v2 = Random.Range(0, MinorInfraction.Count);
                gameManager.text_2.text = MinorInfraction[v2];
                MinorInfraction.Remove(MinorInfraction[v2]);
                int v3 = Random.Range(0, MinorInfraction.Count);
                gameManager.text_3.text = MinorInfraction[v3];
                MinorInfraction.Remove(MinorInfraction[v3]);
            }
        }
        else if(RandomSpeed == 4)
        {
            // When s is 0, slots show two dangerous entries in red. When s is 1, slot 1 shows a
            // minor entry in yellow and slots 2 and 3 show dangerous entries in red.
            int s = Random.Range(0, 2);
            if(s == 0)
            {
                gameManager.text_1.transform.parent.gameObject.GetComponent<Image>().color = Color.red;
                gameManager.text_2.transform.parent.gameObject.GetComponent<Image>().color = Color.red;
                gameManager.text_3.transform.parent.gameObject.GetComponent<Image>().color = Color.red;
                List<string> DangerousIrregularitiesList = new List<string>();
                DangerousIrregularitiesList.Capacity = irregularitiesList.DangerousIrregularities.Count;
                for (int i = 0; i < irregularitiesList.DangerousIrregularities.Count; i++)
                {
                    DangerousIrregularitiesList.Add(irregularitiesList.DangerousIrregularities[i]);
                }
                gameManager.text_3.gameObject.transform.parent.gameObject.SetActive(false);
                int v1 = Random.Range(0, DangerousIrregularitiesList.Count);
                gameManager.text_1.text = DangerousIrregularitiesList[v1];
                DangerousIrregularitiesList.Remove(DangerousIrregularitiesList[v1]);
                gameManager.text_3.gameObject.transform.parent.gameObject.SetActive(false);
                int v2 = Random.Range(0, DangerousIrregularitiesList.Count);
                gameManager.text_2.text = DangerousIrregularitiesList[v2];
                DangerousIrregularitiesList.Remove(DangerousIrregularitiesList[v2]);
            }
            else if(s == 1)
            {
                gameManager.text_1.transform.parent.gameObject.GetComponent<Image>().color = Color.yellow;
                gameManager.text_2.transform.parent.gameObject.GetComponent<Image>().color = Color.red;
                gameManager.text_3.transform.parent.gameObject.GetComponent<Image>().color = Color.red;
                List<string> DangerousIrregularitiesList = new List<string>();
                DangerousIrregularitiesList.Capacity = irregularitiesList.DangerousIrregularities.Count;
                for (int i = 0; i < irregularitiesList.DangerousIrregularities.Count; i++)
                {
                    DangerousIrregularitiesList.Add(irregularitiesList.DangerousIrregularities[i]);
                }
                gameManager.text_3.gameObject.transform.parent.gameObject.SetActive(true);
                // This pick comes straight from the source MinorInfraction list. Removing that
                // text from the dangerous copy only has an effect if the same string is also
                // listed there; otherwise the copy is unchanged.
                int v1 = Random.Range(0, irregularitiesList.MinorInfraction.Count);
                gameManager.text_1.text = irregularitiesList.MinorInfraction[v1];
                DangerousIrregularitiesList.Remove(irregularitiesList.MinorInfraction[v1]);
                int v2 = Random.Range(0, DangerousIrregularitiesList.Count);
                gameManager.text_2.text = DangerousIrregularitiesList[v2];
                DangerousIrregularitiesList.Remove(DangerousIrregularitiesList[v2]);
                int v3 = Random.Range(0, DangerousIrregularitiesList.Count);
                gameManager.text_3.text = DangerousIrregularitiesList[v3];
                DangerousIrregularitiesList.Remove(DangerousIrregularitiesList[v3]);
            }
        }
        
    }

    /// <summary>
    /// Decision handler that pays only for categories 0 to 2. A payout adds 50 to 100 (101 is
    /// excluded) to EarnedDay and 0.25 to the progress bar, so four correct decisions take the bar
    /// from empty to full.
    /// </summary>
    public void LetGo()
    {
        if (RandomSpeed == 0 || RandomSpeed == 1 || RandomSpeed == 2)
        {
            GameObject Earn_TXT = Instantiate(EarnedCoinText);
            Earn_TXT.transform.GetChild(0).gameObject.GetComponent<Text>().color = Color.green;
            int Earn = Random.Range(50, 101);
            Earn_TXT.transform.GetChild(0).gameObject.GetComponent<Text>().text = ("干得不错   " + Earn + "$");
            gameManager.EarnedDay += Earn;
            gameManager.ProgessBar.fillAmount += 0.25f;
            Destroy(Earn_TXT, 2);
        }
        else if(RandomSpeed > 1)
        {
            GameObject Earn_TXT = Instantiate(EarnedCoinText);
            Earn_TXT.transform.GetChild(0).gameObject.GetComponent<Text>().color = Color.red;
            Earn_TXT.transform.GetChild(0).gameObject.GetComponent<Text>().text = ("那是干什么");
            Destroy(Earn_TXT, 2);
        }
        // Because Destroy is deferred, childCount and the indices stay stable through this loop.
        // Every vehicle under the GameManager, including this one if it is parented there, is
        // removed at frame end.
        for (int i = 0; i < gameManager.transform.childCount; i++)
        {
            Destroy(gameManager.gameObject.transform.GetChild(i).gameObject);
        }

    }
    /// <summary>
    /// Pays only for category 3, the yellow minor-infraction case. Every other category shows the
    /// red popup with no earnings.
    /// </summary>
    public void Fine()
    {
        if (RandomSpeed == 3)
        {
            GameObject Earn_TXT = Instantiate(EarnedCoinText);
            Earn_TXT.transform.GetChild(0).gameObject.GetComponent<Text>().color = Color.green;
            int Earn = Random.Range(50, 101);
            Earn_TXT.transform.GetChild(0).gameObject.GetComponent<Text>().text = ("干得不错   " + Earn + "$");
            gameManager.EarnedDay += Earn;
            gameManager.ProgessBar.fillAmount += 0.25f;
            Destroy(Earn_TXT, 2);
        }
        else
        {
            GameObject Earn_TXT = Instantiate(EarnedCoinText);
            Earn_TXT.transform.GetChild(0).gameObject.GetComponent<Text>().color = Color.red;
            Earn_TXT.transform.GetChild(0).gameObject.GetComponent<Text>().text = ("那是干什么");
            Destroy(Earn_TXT, 2);
        }
        // Clears all vehicles under the GameManager exactly as LetGo does, whichever branch ran.
        for (int i = 0; i < gameManager.transform.childCount; i++)
        {
            Destroy(gameManager.gameObject.transform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Pays only for category 4, the dangerous case whose report contains red slots. Other
    /// categories earn nothing.
    /// </summary>
    public void Arrest()
    {
        if(RandomSpeed == 4)
        {
            GameObject Earn_TXT = Instantiate(EarnedCoinText);
            Earn_TXT.transform.GetChild(0).gameObject.GetComponent<Text>().color = Color.green;
            int Earn = Random.Range(50, 101);
            Earn_TXT.transform.GetChild(0).gameObject.GetComponent<Text>().text = ("干得不错   " + Earn + "$");
            gameManager.EarnedDay += Earn;
            gameManager.ProgessBar.fillAmount += 0.25f;
            Destroy(Earn_TXT, 2);
        }
        else
        {
            GameObject Earn_TXT = Instantiate(EarnedCoinText);
            Earn_TXT.transform.GetChild(0).gameObject.GetComponent<Text>().color = Color.red;
            Earn_TXT.transform.GetChild(0).gameObject.GetComponent<Text>().text = ("那是干什么");
            Destroy(Earn_TXT, 2);
        }
        for (int i = 0; i < gameManager.transform.childCount; i++)
        {
            Destroy(gameManager.gameObject.transform.GetChild(i).gameObject);
        }
    }
}
