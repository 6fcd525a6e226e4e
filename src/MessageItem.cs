/*
 * Shows the interaction graphic while coll reports contact and starts msg when E is pressed in
 * that state. msg.messageStarted blocks a restart until a leaf node clears it.
 */
using UnityEngine;

public class MessageItem : MonoBehaviour
{

    private Transform player;
    [SerializeField] private GameObject messageGraphic;
    [SerializeField] private Message msg;
    [SerializeField] private CollisionDetector coll;

    // Start is called before the first frame update
    void Start()
    {
        messageGraphic.SetActive(true);
        player = GameObject.FindGameObjectWithTag("Player").transform;
    }

    // Update is called once per frame
    void Update()
    {
        bool isCollidingWithPlayer = coll.isColliding;

        bool pressingE = Input.GetKeyDown(KeyCode.E);

        if (isCollidingWithPlayer)
        {
            messageGraphic.SetActive(true);
            
            // GetKeyDown fires only on the press frame, so holding E does not restart the message.
            if (pressingE && !msg.messageStarted)
            {
                msg.HandleMessageDisplay();
            }
            return;
        }
        messageGraphic.SetActive(false);
    }
}
