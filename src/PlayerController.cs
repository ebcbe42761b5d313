/*
 * First-person controller that registers itself as a static instance in Awake, then each frame
 * reads mouse and WASD input to turn and walk. It bobs the camera while moving, raycasts for
 * interactables and drives a hold-to-use flashlight. It reports the targeted interactable to the
 * game manager and flashlight presses to the monster manager.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// Inverted mask, so the ray hits every layer except Cone Collision.
    /// </summary>
    private int LAYER_MASK;
    public static PlayerController inst;

    [SerializeField]
    private AnimationCurve bobbingAnimation;
    [SerializeField]
    private float bobbingSpeed;
    [SerializeField]
    private float bobbingAmount;
    [SerializeField]
    private float cameraSensitivity = 1f;
    [SerializeField]
    private float walkingSpeed = 1f;
    [SerializeField]
    private Transform cameraTransform;
    [SerializeField]
    private Light cameraFlashLight;

    private float initialFlashlightIntensity;
    private bool flashlightOn;
    [SerializeField]
    private AudioSource flashLightOnSound;
    [SerializeField]
    private AudioSource flashLightOffSound;

    public MeshCollider coneCollider;
    private CharacterController characterController;
    private float bobbingTime;

    private float initialCameraOffset;
    /// <summary>
    /// Camera height relative to its Awake height; the setter keeps x and z and only shifts y.
    /// </summary>
    private float CameraBobbingOffset
    {
        get { return cameraTransform.localPosition.y - initialCameraOffset; }
        set { cameraTransform.localPosition = new Vector3(cameraTransform.localPosition.x, initialCameraOffset + value, cameraTransform.localPosition.z); }
    }

    public bool FlashlightOn => flashlightOn;

    private void Awake()
    {
        inst = this;
        characterController = GetComponent<CharacterController>();
        // Baseline for the bobbing offset, read before any bobbing moves the camera.
        initialCameraOffset = cameraTransform.localPosition.y;
        initialFlashlightIntensity = cameraFlashLight.intensity;
        LAYER_MASK = ~LayerMask.GetMask("Cone Collision");
    }

    private void Start()
    {
        GameManager.inst.GrabCursor();
    }

    private void Update()
    {
        // While the screen is black, input, movement, interaction and flashlight changes are all
        // skipped.
        if(GameManager.inst.IsBlackScreen)
        {
            return;
        }

        // Camera Movement
        float rotX = -Input.GetAxis("Mouse Y") * cameraSensitivity;
        float rotY = Input.GetAxis("Mouse X") * cameraSensitivity;

        // Player Movement
        float forward = (Input.GetKey(KeyCode.W) ? 1 : 0) * walkingSpeed;
        float backward = (Input.GetKey(KeyCode.S) ? 1 : 0) * walkingSpeed;
        float right = (Input.GetKey(KeyCode.D) ? 1 : 0) * walkingSpeed;
        float left = (Input.GetKey(KeyCode.A) ? 1 : 0) * walkingSpeed;

        cameraTransform.Rotate(new Vector3(rotX, 0f, 0f), Space.Self);
        transform.Rotate(new Vector3(0f, rotY, 0f), Space.Self);

        characterController.SimpleMove(transform.forward * (forward - backward) + transform.right * (right - left));

        // Bobbing Movement
        bobbingTime += Mathf.Max(Mathf.Abs(forward - backward), Mathf.Abs(right - left)) * Time.deltaTime * bobbingSpeed;
        CameraBobbingOffset = bobbingAnimation.Evaluate(bobbingTime % 1f) * bobbingAmount;

        // RayCast
        RaycastHit hit;
        if (Physics.Raycast(cameraTransform.position, cameraTransform.forward, out hit, 1.7f, LAYER_MASK))
        {
            // The Interactable may be on the hit object or its direct parent; the parent is
            // checked only when the hit object has none.
            hit.transform.TryGetComponent<Interactable>(out Interactable interactable);
            if (interactable == null && hit.transform.parent != null)
            {
                hit.transform.parent.TryGetComponent<Interactable>(out interactable);
            }
            if (interactable != null)
            {
                // Sent every frame while something is targeted; any miss sends null instead.
                GameManager.inst.SetInteractable(interactable);
                if (Input.GetKeyDown(KeyCode.E) || Input.GetKeyDown(KeyCode.Mouse0))
                {
                    interactable.Interact();
                }
            }
            else 
            {
                GameManager.inst.SetInteractable(null);
            } 
        }
        else
        {
            GameManager.inst.SetInteractable(null);
        }

        // Flashlight
        flashlightOn = Input.GetKey(KeyCode.Mouse1);
        cameraFlashLight.gameObject.SetActive(flashlightOn);

        if(Input.GetKeyDown(KeyCode.Escape))
        {
            GameManager.inst.ReleaseCursor();
        }

        // Press and release are each reported once, on the frame the button changes.
        if (Input.GetKeyDown(KeyCode.Mouse1))
        {
            flashLightOnSound.Play();
            ConveyorMonsterManager.inst.OnPlayerFlashStart();
        }
        if (Input.GetKeyUp(KeyCode.Mouse1))
        {
            flashLightOffSound.Play();
            ConveyorMonsterManager.inst.OnPlayerFlashEnd();
        }
    }

    /// <summary>
    /// Unless the player is tired, sleep is refused and a speaker clip plays.
    /// </summary>
    public void GoToSleep()
    {
        if(!ConveyorStateManager.inst.IsPlayerTired())
        {
            ConveyorStateManager.inst.speakerManager.PlayClip(ConveyorStateManager.inst.speakerManager.canNotGoToSleep);
        } else ConveyorStateManager.inst.OnPlayerSleep();
    }
}
