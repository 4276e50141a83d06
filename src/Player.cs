using UnityEngine;

public class Player : MonoBehaviour
{
    public Rigidbody2D rb;

    public Vector2 start;
    public Vector2 end;

    public float speed = 10;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    /// <summary>
    /// Layer 8 destroys both the piece and the ring hit; layer 9 destroys only the piece and logs a
    /// game over.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D coll)
    {
        // win condition: Destroy ring(green)
        // lose contion: Destroy ring(red)

        if (coll.gameObject.layer == 8)
        {
            Destroy(this.gameObject);
            Destroy(coll.gameObject);
        }
        else if (coll.gameObject.layer == 9)
        {
            Destroy(this.gameObject);
            Debug.Log("---------------GameOver-----------------");
        }
    }
}
