/*
 * Launches a crate horizontally from fromHeight so that it lands at a target point, and shows a
 * ground indicator there until shortly after the crate hits the Ground layer.
 */
using UnityEngine;

public class SupplyDrop : MonoBehaviour
{
    #region Fields

    [SerializeField]
    private GameObject groundIndicator;
    private GameObject instantiatedIndicator;

    [SerializeField, MinMaxSlider(2f, 80f)]
    private Vector2 dropOffset = new Vector2(5, 7);
    #endregion Fields

    #region Methods

    private void Start()
    {
    }

    public void DropAtLocation(Vector3 whichLocation, Vector3 dropDirection, float fromHeight = 80f)
    {
        float targetX = Random.Range(dropOffset.x, dropOffset.y);
        float gravity = Mathf.Abs(Physics.gravity.y);
        // The horizontal speed is targetX divided by the fall time sqrt(2h/g); e.g. h 80, g 9.81
        // and targetX 6 give a 4.04 s fall and about 1.49 units per second.
        float speed = (targetX * gravity / Mathf.Sqrt(2 * gravity * fromHeight));

        transform.position = whichLocation - dropDirection * targetX;
        // The height is absolute, so the timing assumes the ground is at y 0, and dropDirection
        // must be a horizontal unit vector for the crate to land on whichLocation.
        transform.position = new Vector3(transform.position.x, fromHeight, transform.position.z);

        rigidbody.velocity = dropDirection * speed;

        float landTime = Mathf.Sqrt(2 * gravity * fromHeight) / gravity;

        if (instantiatedIndicator == null)
        {
            instantiatedIndicator = Instantiate(groundIndicator) as GameObject;
            instantiatedIndicator.transform.parent = transform.parent;
            instantiatedIndicator.GetComponent<AoEIndicator>().PlaceAt(whichLocation, 10, landTime + 0.1f, 0.1f, AoEIndicator.AnimationType.ScaleDownUp);
        }
    }

    private void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.layer == LayerMask.NameToLayer("Ground") && instantiatedIndicator != null)
        {
            Destroy(instantiatedIndicator, 2.0f);
            instantiatedIndicator = null;
        }
    }

    #endregion Methods
}
