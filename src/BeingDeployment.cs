using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Clicked spawn point that releases one generation-0 being at its own position and then destroys
/// itself, freeing a slot in BeingSpawner.
/// </summary>
public class BeingDeployment : MonoBehaviour
{
    private GameStatus gameStatus;
    private BeingSpawner beingSpawner;

    //Spawn Paramater----------------------
    [Header("Spawn Parameters")]
    [SerializeField] private float xSpawnMin = -2f;
    [SerializeField] private float xSpawnMax = 2f;
    [SerializeField] private float ySpawnMin = -3f;
    [SerializeField] private float ySpawnMax = 2f;

    //VARIABLES
    [Header("Variables")]
    [SerializeField] private float fallSpeed = 0.1f;

    //Audio
    [SerializeField] AudioClip clip;

    /// <summary>
    /// Holds the prefab until clicked; OnMouseDown then overwrites it with the spawned instance,
    /// which is fine only because this object is destroyed in the same call.
    /// </summary>
    [SerializeField] private Evolver being;

    /// <summary>
    /// Not read anywhere in this class.
    /// </summary>
    private Vector2 spawnTarget;

    // Start is called before the first frame update
    void Start()
    {
        //Gets the beingspawner
        beingSpawner = FindObjectOfType<BeingSpawner>();

        //Gets the gamestatus
        gameStatus = FindObjectOfType<GameStatus>();
    }

    // Update is called once per frame
    void Update()
    {
        //Sets the z position so they are rendered in front of the background but behind the beings
        transform.position = new Vector3(transform.position.x, transform.position.y, -1);
    }

    //Once the deployer is clicked spawn a being
    private void OnMouseDown() 
    {
        //Plays a sound
        AudioSource.PlayClipAtPoint(clip, this.transform.position);

        //Spauns in a being at its's position
        being = Instantiate(being, transform.position, Quaternion.identity);

        //Removed a spawning object from the list of them
        beingSpawner.RemoveDeployer();

        //Actually spawns the being
        being.GetComponent<Evolver>().SpawnBeing(0);

        //Updates the texts in the gamestatus and GameUI
        gameStatus.UpdateBeingsInAllGens();

        //Destroys itself
        Destroy(gameObject);
    }
}
