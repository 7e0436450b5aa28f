/*
 * Drives a 2D player each frame: input sets the Rigidbody2D velocity and animator flags, the
 * transform turns toward the mouse, the F key toggles the flashlight, left click enters or leaves
 * hiding spots, and left click picks up a nearby item. Trigger callbacks store the current hiding
 * spot and item, and the Update steps read them later. Other scripts reach the static instance and
 * its public methods to change batteries, keycards, radio, fuse and drag speed. Hide and
 * CheckForItems both react to left click, so one click can act on both in the same frame.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class PlayerBehaviour : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so with more than one player the last to wake wins.
    /// </summary>
    public static PlayerBehaviour instance;

    [Header("Player Movement")]
    [SerializeField]
    private float speed = 10;
    [SerializeField]
    private float rotationSpeed = .01f;
    [SerializeField]
    private float dragSpeedReduction = .5f;

    [Header("Player Mechanics")]
    [SerializeField]
    private bool hasFlashLight = false;
    [SerializeField]
    private bool isFlashLightOn;
    [SerializeField]
    private GameObject flashLight;
    [SerializeField]
    private bool isWithinHidingSpot;
    [SerializeField]
    private bool isHiding;
    private bool isNearItem;
    private Transform hidingSpot;
    private Transform exitPoint;
    /// <summary>
    /// Item the player overlaps; set on trigger enter and cleared on exit or pickup.
    /// </summary>
    private MultiTag currentItem;
    /// <summary>
    /// Despite its name, it holds the hiding spot's first child, which is the point the player
    /// returns to on leaving.
    /// </summary>
    private Transform playerPosBeforeHiding;
    [SerializeField]
    private bool hasRadio;
    [SerializeField]
    private int batteryCount = 0;
    [SerializeField]
    private bool hasKeycard;
    private bool hasFuse;

    [Header("Player Inventory")]
    [SerializeField]
    private List<string> keycards = new List<string>();

    [Header("Player Vision")]
    [SerializeField]
    private GameObject playerVision;
    private Animator animator;
    private GameManager gameManager;

    [Header("UI")]
    [SerializeField]
    public DialogueUI dialogueUI;

    public void Awake()
    {
        instance = this;  
    }

    // Start is called before the first frame update
    void Start()
    {
        animator = gameObject.GetComponent<Animator>();

        gameManager = GameManager.instance;

        dialogueUI.ShowText("Escape This Place, Avoid Guards.");

        isFlashLightOn = false;
    }

    // Update is called once per frame
    void Update()
    {
        // Movement runs before Hide, so on the frame hiding starts, Hide zeroes the velocity that
        // Movement just set.
        Movement();
        AdjustViewAngle();
        FlashLightMechanic();
        Hide();
        CheckForItems();
    }
    private void CheckForItems()
    {
        // Needs both the flag and a reference, and ResetItemState clears both after each pickup so
        // a destroyed item is not looted again.
        if (isNearItem && currentItem != null && Input.GetMouseButtonDown(0))
        {
            Debug.Log("Attempting to loot");

            // Tags are tried in the order Battery, Keycard, Fuse, so an item with several of them
            // is handled only as the first match.
            if (currentItem.HasTag("Battery"))
            {
                AddBattery();
                Destroy(currentItem.gameObject);
                ResetItemState();
            }
            else if (currentItem.HasTag("Keycard"))
            {
                AddKeycard(currentItem.GetKeyCardName());
                Destroy(currentItem.gameObject);
                ResetItemState();
            }
            else if (currentItem.HasTag("Fuse"))
            {
                hasFuse = true;
                Destroy(currentItem.gameObject);
                ResetItemState();
            }
            else
            {
                Debug.Log("No item to loot");
            }
        }
    }
    private void ResetItemState()
    {
        isNearItem = false;
        currentItem = null;
    }

    private void AdjustViewAngle()
    {
        Vector3 mousePos = Input.mousePosition;
        if (Camera.main != null)
        {
            Vector3 direction = Camera.main.ScreenToWorldPoint(mousePos) - transform.position;
            // Zeroing z keeps the facing vector in the 2D plane.
            direction.z = 0;

            // The fixed Lerp factor moves the facing a fraction of the way each frame: at 0.01 it
            // closes 1% of the gap per frame, so turning speed depends on frame rate.
            transform.up = Vector3.Lerp(transform.up, direction, rotationSpeed);
        }
    }

    private void Movement()
    {
        if (isHiding)
        {
            return;
        }
        float moveX = Input.GetAxis("Horizontal");
        float moveY = Input.GetAxis("Vertical");

        Vector3 direction = new Vector3(moveX, moveY, 0);

        // Velocity is overwritten each frame; with speed 10, full input on both axes gives a
        // magnitude of about 14.1.
        GetComponent<Rigidbody2D>().velocity = direction * speed;

        if (Input.GetKey(KeyCode.LeftShift))
        {
            animator.SetBool("isRunning", true);
            // Sprint replaces the velocity with double the value, for example 20 for straight
            // input at speed 10; isRunning follows Shift alone, independent of movement.
            GetComponent<Rigidbody2D>().velocity = direction * speed *2;
        }
        else
        {
            animator.SetBool("isRunning", false);
        }

        // Walking is driven by the input vector, not by the actual body velocity.
        if(direction.magnitude > 0)
        {
            animator.SetBool("isWalking", true);
        }
        else
        {
            animator.SetBool("isWalking", false);
        }
            
            

    }
    private void FlashLightMechanic()
    {
        if (hasFlashLight && Input.GetKeyDown(KeyCode.F))
        {
            Debug.Log("Flashlight toggled");
            dialogueUI.ShowText("Press F to Turn On/Off Flash Light.");
            if (isFlashLightOn)
            {
                TurnOffFlashLight();
            }
            else
            {
                TurnOnFlashLight();   
            }
        }
    }
    private void Hide()
    {
        // Repeated every frame while hidden, so the prompt stays on screen.
        if(isHiding)
        {
            dialogueUI.ShowText("Left Click to leave the Hide spot");
        }
        // Exit hide
        if (isHiding && Input.GetMouseButtonDown(0))
        {
            // Returns the player to the exit point recorded when hiding began.
            transform.position = playerPosBeforeHiding.position;

            GetComponent<CapsuleCollider2D>().enabled = true;

            isHiding = false;

            playerVision.SetActive(true);
        }
        // Activate hide
        else if (isWithinHidingSpot && Input.GetMouseButtonDown(0)) 
        {
            // Get the exit point
            exitPoint = hidingSpot.GetChild(0);

            if (exitPoint != null)
            {
                playerPosBeforeHiding = exitPoint;
            }
            else
            {
                Debug.LogError("Exit point not found");
            }

            // Snaps the player onto the spot's own position.
            transform.position = hidingSpot.position;

            animator.SetBool("isWalking", false);

            // The collider and vision stay off until the exit branch above turns them back on.
            GetComponent<CapsuleCollider2D>().enabled = false;

            playerVision.SetActive(false);

            // Needed because Movement returns early while hiding and would otherwise leave the
            // last velocity in place.
            GetComponent<Rigidbody2D>().velocity = Vector3.zero;

            isHiding = true;
        }
    }

    public void TurnOnFlashLight()
    {
        isFlashLightOn = true;
        flashLight.SetActive(true);
    }

    public void TurnOffFlashLight()
    {
        isFlashLightOn = false;
        flashLight.SetActive(false);
    }

    public void DrainBattery()
    {
        // Decrements before checking: starting from 1, one call leaves 0 and turns the light off.
        // Further calls push the count below zero.
        batteryCount -= 1;
        if(batteryCount <= 0)
        {
            TurnOffFlashLight();
        }
    }

    public void AddBattery()
    {
        batteryCount++;
    }

    public void RemoveBattery()
    {
        // Unlike DrainBattery, this never turns the flashlight off.
        batteryCount--;
    }
    public void AddKeycard(string keycard)
    {
        // Duplicates are allowed, and RemoveKeycard removes one occurrence, so a card added twice
        // stays until it is removed twice.
        keycards.Add(keycard);
    }
    public bool HasKeycard(string keycard)
    {
        return keycards.Contains(keycard);
    }

    public void RemoveKeycard(string keycard)
    {
        keycards.Remove(keycard);
    }
    public void AddRadio()
    {
        hasRadio = true;
    }
    public bool HasRadio()
    {
        return hasRadio;
    }
    public void IsDragging()
    {
        // Must be paired with IsNotDragging, which divides the factor back out: with 0.5, a speed
        // of 10 becomes 5 and then returns to 10. Two unpaired calls give 2.5.
        speed *= dragSpeedReduction;
    }
    public void IsNotDragging()
    {
        speed /= dragSpeedReduction;
    }

    public bool HasFuse()
    {
        return hasFuse;
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "HideSpot")
        {
            isWithinHidingSpot = true;
            dialogueUI.ShowText("Left Click to Hide.");
            hidingSpot = collision.transform; // Get the hide spot's transform
        }
        if(collision.tag == "Reveal")
        {
            // Only Reveal colliders with a MultiTag carrying Item become the current item, and a
            // later one replaces an earlier one.
            MultiTag multiTag = collision.GetComponent<MultiTag>();
            if (multiTag != null)
            {
                multiTag.LogTags();

                if (multiTag.HasTag("Item"))
                {
                    isNearItem = true;
                    currentItem = collision.GetComponent<MultiTag>();
                }
            }
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        // Leaving any HideSpot clears the stored spot, even if the player still overlaps another.
        if (collision.tag == "HideSpot")
        {
            isWithinHidingSpot = false;
            hidingSpot = null;
            exitPoint = null;
        }
        if (collision.tag == "Reveal")
        {
            MultiTag multiTag = collision.GetComponent<MultiTag>();
            if (multiTag != null)
            {
                if (multiTag.HasTag("Item"))
                {
                    // Leaving any item clears the current item, even if another item is still
                    // overlapped.
                    isNearItem = false;
                    currentItem = null;
                }
            }
        }
    }


}
