using System.Collections;
using UnityEngine;

public class ScanerController : MonoBehaviour
{
    /// <summary>Spikes that stop the car</summary>
    public GameObject Spikes;
    GameObject SpikesClone;

    /// <summary>Target movement transform and line for scaning /// </summary>
    public Transform TargetMovement;
    public LineRenderer lineRenderer;

    /// <summary>Text for the player when he is close</summary>
    public GameObject BeMoreCloser;

    float? lastMousePoint = null;

    /// <summary>Ability to scan </summary>
    [HideInInspector]
    public bool allowScan = true;

    /// <summary>Ability to pull over</summary>
    [HideInInspector]
    public bool pullOver;

    GameManager gameManager;

    void Start()
    {
        gameManager = FindObjectOfType<GameManager>();
    }

    /// <summary>Create movment in left and right direction
    /// by using the line point and mouse point
    /// also:
    /// 1. Use line for pull over a vehicle
    /// 2. If the vehicle has picked up(be closer),
    /// then return to all default position</summary>
    void Update()
    {
        if (allowScan)
        {
            /// <summary>Horizontal movement of the scaner line</summary>
            if (Input.GetMouseButtonDown(0))
            {   // If player clicked
                lastMousePoint = Input.mousePosition.x;
            }
            else if (Input.GetMouseButtonUp(0))
            {   // If player not clicked
                lastMousePoint = null;
            }
            if (lastMousePoint != null)
            { // Move only if clicked
                var difference = Input.mousePosition.x - lastMousePoint;
                var point = lineRenderer.GetPosition(1);
                var newPoint = new Vector3(
                    point.x + difference.Value / 8, point.y, point.z
                );
                lineRenderer.SetPosition(1, newPoint);
                lastMousePoint = Input.mousePosition.x;
            }
        }

        /// <summary>Pull over using a line/// </summary>
        if (pullOver)
        {
            transform.position = Vector3.MoveTowards(transform.position,
                TargetMovement.position, 15 * Time.deltaTime);
        }

        /// <summary>If the scanner reached the target without a catch</summary>
        if (transform.position == TargetMovement.position)
        {
            StartCoroutine(Waiting());
            transform.position = new Vector3(
                transform.position.x,
                transform.position.y + 0.1f,
                transform.position.z);

            Destroy(Instantiate(BeMoreCloser), 1.2f);
            pullOver = false;
        }
    }

    IEnumerator Waiting()
    {
        yield return new WaitForSeconds(1f);
        StopAllCoroutines();
        gameManager.FailedChatch();
    }

    /// <summary>Scan the vehicle hit by the scaner line/// </summary>
    private void FixedUpdate()
    {
        if (allowScan)
        {
            Vector3 pos1 = lineRenderer.GetPosition(0);
            Vector3 dir = lineRenderer.GetPosition(1) - pos1;
            if (Physics.Raycast(lineRenderer.GetPosition(0), dir, out RaycastHit hit, 68))
            {
                if (hit.transform.tag == "Vehicle" &&
                    !hit.transform.gameObject.GetComponent<VehiclesController>().Scaned)
                {
                    hit.transform.GetChild(0).gameObject.transform.GetChild(0).gameObject.SetActive(true);
                    hit.transform.gameObject.GetComponent<VehiclesController>().ScanerProgress.fillAmount -= Time.deltaTime + 0.003f;
                }
            }
        }
    }

    #region Scan/Pulloveer/Spikes
    /// <summary>Press button to scan/pull over/activate spikes/// </summary>
    public void Scan()
    {
        if (allowScan)
        {
            allowScan = false;
            lineRenderer.enabled = false;
        }
        else
        {
            allowScan = true;
            lineRenderer.enabled = true;
        }
    }

    public void PullOver()
    {
        lastMousePoint = null;
        pullOver = true;
        lineRenderer.enabled = false;
        allowScan = false;
    }

    public void ActivateSpikes()
    {
        lastMousePoint = null;
        SpikesClone = Instantiate(Spikes);
    }
    #endregion
}
