using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A merge creature: it wanders inside its page's area, drops currency, can be dragged, and on
/// release merges with a same-generation being nearby into the next generation.
/// </summary>
public class Evolver : MonoBehaviour
{
    //SCRIPTS
    new Camera camera;
    SpriteRenderer spriteRenderer;
    Upgrade upgrade;
    GameStatus gameStatus;
    Animator animator;

    ChangeArea changeArea;

    GenInfoUI genInfoUI;

    //OBJECTS
    [SerializeField] GameObject CurrencyHome;
    [SerializeField] CurrencyDrop currencyDrop;

    //PROPERTIES
    Evolver otherBeing;
    Collider2D currentCollision;

    Vector2 targetPos;

    /// <summary>
    /// The amount of currency that will be produced each produce cycle
    /// </summary>
    private float produceOutput;

    //The mouse difference in the beginning of drag
    float xDif, yDif;

    /// <summary>
    /// The stats
    /// </summary>
    private int[] stats = new int[3];
    
    /// <summary>
    /// Produce Being Variables (Passed in from upgrades)
    /// </summary>
    private float produceIntervalTime = 2f;    //The time it takes for the currency to drop per second
    /// <summary>
    /// Set again by ApplyStats: power is 4 to the strength stat, so strength 2 gives 16 per cycle.
    /// </summary>
    private float producePower = 1f;           //The power of the currency dropped per cycle
    /// <summary>
    /// Percent compared against Random.Range(0, 100), whose upper bound is excluded; luck 2 gives
    /// 10, and since the test is inclusive that is 11 hits out of 100.
    /// </summary>
    private float produceExtraChance = 5f;     //The chance to get extra currency each produce cycle
    /// <summary>
    /// 8 to the power of luck plus 1, so luck 0 doubles nothing but multiplies by 8, and luck 1
    /// multiplies by 64.
    /// </summary>
    private float produceExtraMultiplier = 2f; //How much being produced if extra currency should spawn

    /// <summary>
    /// Controls how fast the currency is spawned and how much is spawned
    /// </summary>
    [SerializeField] private float currencyAdjust = 1f;

    /// <summary>
    /// The maximum cast distance for each being
    /// </summary>
    private float castDistance = 0.5f;

    /// <summary>
    /// The current being page
    /// </summary>
    private int page;

    /// <summary>
    /// Bool for controlling the movement and the code only to be looped once
    /// </summary>
    [SerializeField] private bool colliding;
    [SerializeField] private bool dragging;
    private bool newHighestGen;

    //Images for upgrading sprite
    public array[] generationSpritesArray = new array[11];

    //Spawn Paramater----------------------
    [Header("Spawn Parameters")]
    [SerializeField] private float xSpawnMin = -2.25f;
    [SerializeField] private float xSpawnMax = 2.25f;
    [SerializeField] private float ySpawnMin = -4.5f;
    [SerializeField] private float ySpawnMax = 3f;

    [Header("Audio")]
    [SerializeField] private AudioClip[] genUpgradeAudio = new AudioClip[11];

    //The current generation
    [SerializeField] public int generation;

    private void Awake() 
    {
        camera = FindObjectOfType<Camera>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        upgrade = FindObjectOfType<Upgrade>();
        gameStatus = FindObjectOfType<GameStatus>();
        animator = GetComponent<Animator>();

        //Gets the change area
        changeArea = FindObjectOfType<ChangeArea>();

        //Gets the gen info ui
        genInfoUI = FindObjectOfType<GenInfoUI>();
    }

    /// <summary>
    /// Spawns the being with it's own random variable and movement
    /// </summary>
    /// <param name="generation"></param>
    public void SpawnBeing(int generation) 
    {
        //Sets the being with the random variables generated in the variable getter
        SetBeing(generation);
        //Changes the gameobject's layer to the generation layer
        gameObject.layer = GetGenLayer(generation);

        //The area it should be on (to make sure)
        ChangePage();

        //Spawns the being with it's movement and currency producing; above page 0, GoToPage starts them
        if(page == 0)
        {
            StartCoroutine(Move());
            StartCoroutine(Produce());
        }
    }

    /// <summary>
    /// Sets the being with the other required functions to set the beings
    /// </summary>
    /// <param name="gen"></param>
    public void SetBeing(int gen) 
    {
        //Sets the generation in the evolver
        generation = gen;

        //Gets the stats from the game status
        for (int i = 0; i < 3; i++)
        {
            // Index 0 is strength, 1 is speed and 2 is luck, in the same order IncreaseStat and
            // GameData use.
            stats[i] = gameStatus.GetGenStat(gen, i);
        }

        //Sets the generation, it's sprites ect.
        spriteRenderer.sprite = generationSpritesArray[gen].sprites[gameStatus.getGenSpriteIndex(gen)];
        // ApplyStats calls ChangePage, which can stop every coroutine and start GoToPage; on page 0
        // SpawnBeing starts Move and Produce after this call, so those survive.
        ApplyStats();
    }

    /// <summary>
    /// Spawns a randomized value of currency near the generator and adds it to the currency
    /// </summary>
    /// <returns></returns>
    IEnumerator Produce() {
        while(true) 
        {
            ActuallyProduce();
            // currencyAdjust also multiplies the payout, so a larger adjust means slower cycles
            // but larger drops with the same rate of income.
            yield return new WaitForSeconds(produceIntervalTime * currencyAdjust);
        }
    }

    void ActuallyProduce() 
    {
        //The chance for extra currency
        if(Random.Range(0, 100) <= produceExtraChance)
        {
            //Yes extra currency
            produceOutput = producePower * produceExtraMultiplier;
        }
        else 
        {
            //No extra currency
            produceOutput = producePower;
        }

        //Plays animation
        animator.Play("BeingMove", 0, 0.25f);

        //Instantiates a currency drop
        Instantiate(currencyDrop, transform.position, Quaternion.identity).fStart(stats[1]);

        //Changes the virtual currency in the gamestatus
        gameStatus.ChangeCurrency(true, produceOutput * currencyAdjust);
    }

    /// <summary>
    /// Returns the produce output so it can be added in the GenUpgradeUI class
    /// </summary>
    /// <returns></returns>
    public float GetProduceOutput() 
    {
        return produceOutput;
    }

    /// <summary>
    /// Moves the being to a coordinate
    /// </summary>
    /// <returns></returns>
    IEnumerator Move() {
        while(true) 
        {
            //Set the generatepos initally
            targetPos = new Vector2(Random.Range(xSpawnMin + (page * 6), xSpawnMax + (page * 6)), Random.Range(ySpawnMin, ySpawnMax));

            //50% chance to get a new area to move into
            if(Random.Range(0, 100) <= 50)
            {
                // This starting value is replaced on the first non-dragging frame.
                float speed = 10;

                //Plays animation
                animator.Play("BeingMove", 0, 0.25f);

                while(new Vector2(transform.position.x, transform.position.y) != targetPos) {

                    //If it's not dragging
                    if(!dragging) 
                    {
                        //Gets the distance
                        speed = Vector2.Distance(transform.position, targetPos) + 2f;

                        //Moves the transform toward the position
                        transform.position = Vector2.MoveTowards(transform.position, targetPos, Time.deltaTime * speed);

                        //Sets the z axis so they look like they're behind the ui but in front of the background
                        transform.position = new Vector3(transform.position.x, transform.position.y, (transform.position.y - 5f) / 10);
                        
                    }
                    // While dragging, the loop keeps waiting without moving; after release it goes
                    // on toward targetPos, which the drag set to the release point.
                    yield return new WaitForEndOfFrame();
                }
            }
            //Adds a delay for enemy movement so they can randomize more
            yield return new WaitForSeconds(5f);
        }
    }

    /// <summary>
    /// Moves away but doesn't produce
    /// </summary>
    /// <returns></returns>
    IEnumerator MoveAway() 
    {
        // Picks a point inside this page's bounds; page times 6 is the same area offset that
        // ChangeArea uses.
        targetPos = new Vector2(Random.Range(xSpawnMin + (page * 6), xSpawnMax + (page * 6)), Random.Range(ySpawnMin, ySpawnMax));
        while(new Vector2(transform.position.x, transform.position.y) != targetPos)
        {
            //Moves the being to the target position with an adjusting speed
            //The farther the direction, the faster it moves.
            float moveSpeed = Vector2.Distance(transform.position, targetPos) + 2f;
            transform.position = Vector2.MoveTowards(transform.position, targetPos, moveSpeed * Time.deltaTime);
            yield return new WaitForEndOfFrame();
        }
        //Moves and produces again
        StartCoroutine(Move());
        // Needed because the out-of-bounds check in OnMouseDrag stopped every coroutine,
        // production included.
        StartCoroutine(Produce());
    }

    /// <summary>
    /// Changes when the mouse is first pressed down
    /// </summary>
    private void OnMouseDown() 
    {
        //Starts the drag
        dragging = true;

        //Produces currency
        ActuallyProduce();

        //Gets the difference
        xDif = transform.position.x - camera.ScreenToWorldPoint(Input.mousePosition).x;
        // The offset keeps the grab point under the cursor, so the being does not jump to centre
        // on the mouse.
        yDif = transform.position.y - camera.ScreenToWorldPoint(Input.mousePosition).y;
    }

    /// <summary>
    /// Changes when the mouse is dragging on the GameObject
    /// </summary>
    private void OnMouseDrag() 
    {
        // False once the being has been pushed back from the edge, so further drag events are
        // ignored until the mouse is pressed again.
        if(dragging) 
        {
            //Sets a temporary position
            transform.position = new Vector3(camera.ScreenToWorldPoint(Input.mousePosition).x + xDif, camera.ScreenToWorldPoint(Input.mousePosition).y + yDif, (transform.position.y - 5f) / 10);

            //Sets the dragging direction
            targetPos = transform.position;

            //Checks if the being is out of bounds and stops the drag
            if(targetPos.x <= xSpawnMin + (page * 6) || targetPos.x >= xSpawnMax + (page * 6) || targetPos.y <= ySpawnMin || targetPos.y >= ySpawnMax)
            {
                //Stops the drag
                dragging = false;
                
                //Stops the being moving and producing
                StopAllCoroutines();

                //Moves back away
                StartCoroutine(MoveAway());
            }
        }
    }

    /// <summary>
    /// Changes when the mouse is released from dragging
    /// </summary>
    private void OnMouseUp()
    {
        //Sets the raycast directions
        Vector2[] raycastDirections = new Vector2[8];
        // Eight unit directions at 45-degree steps around the being; only the first hit is used.
        raycastDirections[0] = new Vector2(1,0);
        raycastDirections[1] = new Vector2(1,1);
        raycastDirections[2] = new Vector2(0,1);
        raycastDirections[3] = new Vector2(-1,1);
        raycastDirections[4] = new Vector2(-1,0);
        raycastDirections[5] = new Vector2(-1,-1);
        raycastDirections[6] = new Vector2(0,-1);
        raycastDirections[7] = new Vector2(1,-1);

        //Stops the drag
        dragging = false;

        //Checks the raycast
        for (int i = 0; i < 8; i++)
        {
            //Gets the raycast
            RaycastHit2D check = CheckRaycast(raycastDirections[i]);

            //Re-Sets the gameobject's layer back to the respective generation
            gameObject.layer = GetGenLayer(generation);

            //If the raycast hit something
            if(check.collider)
            {
                //Gets the other being's evolver
                otherBeing = check.collider.GetComponent<Evolver>();
                
                //Tries to evolve
                Evolve();
                // Stops after the first merge so a single release never consumes two partners.
                return;
            }
        }
    }

    /// <summary>
    /// Controls the raycast
    /// </summary>
    /// <param name="direction"></param>
    /// <returns></returns>
    private RaycastHit2D CheckRaycast(Vector2 direction) 
    {
        //Gets its own generation so it only hits beings of the same generation
        int genLayerMask = 1 << GetGenLayer(generation);

        //Ignores itself for raycast so it doesn't hit itself
        gameObject.layer = 8;

        //Makes a raycast in the given direction
        return Physics2D.Raycast(transform.position, direction, castDistance, genLayerMask);
    }

    /// <summary>
    /// The evolving function
    /// </summary>
    private void Evolve() 
    {
        //Plays a sound
        AudioSource.PlayClipAtPoint(genUpgradeAudio[generation], transform.position);

        //Destroys the other being
        Destroy(otherBeing.gameObject);

        //Upgrades the being
        generation ++;

        //Calls the end game in the gamestatus
        if(generation >= 10) 
        {
            gameStatus.EndGame();
        }

        //Updates the beings in the generation panels
        gameStatus.UpdateBeingsInAllGens();

        //Changes the gameobject's layer to the generation layer
        gameObject.layer = GetGenLayer(generation);

        //If the generation is higher than the highest generation
        if(generation > gameStatus.getHighestGen()) 
        {
            //Upgrades the generation
            upgrade.UpgradeGeneration(gameObject);

            //It's a new generation
            newHighestGen = true;

            //Sets a highest gen
            gameStatus.setHighestGen(generation);
        }
        else 
        {
            //Upgrades the being
            SetBeing(generation);
        }
    }

    /// <summary>
    /// Controls the being movement between pages
    /// </summary>
    private void ChangePage() 
    {
        //Gets if the being will be when it's generation is lower than or equal to 3
        if(generation <= 3) 
        {
            //It will stay on the page!
            page = 0;
            // Pages 0 to 3 cover generations 0-3, 4-6, 7-9 and 10 upward; pages 1-3 then run the
            // shared code below.
            return;
        }
        //Or if it's between 3 and 6
        else if(generation > 3 && generation <= 6) 
        {
            //If it's already on this page then don't do anything
            if(page == 1) return;

            //Otherwise --------------------
            page = 1;

            //Increases the max page in change area so you can access it
            changeArea.IncreaseMaxPage(page);
        } 
        else if (generation > 6 && generation <= 9) 
        {
            //If it's already on this page then don't do anything
            if(page == 2) return;

            //Otherwise --------------------
            page = 2;

            //Increases the max page in change area so you can access it
            changeArea.IncreaseMaxPage(page);
        }
        else if (generation > 9) 
        {
            //If it's already on this page then don't do anything
            if(page == 3) return;

            //Otherwise --------------------
            page = 3;

            //Increases the max page in change area so you can access it
            changeArea.IncreaseMaxPage(page);
        } 

        //Stops every movement
        StopAllCoroutines();

        //Moves to that page
        StartCoroutine(GoToPage(page));

        //If it's a new generator
        if(newHighestGen)
        {
            //Goes to the next page
            changeArea.NextPage();

            //Set a flag for to know when to move to the next page
            newHighestGen = false;
        }
    }

    /// <summary>
    /// Moves to the page's centre at (p*6, 0), then starts wandering and producing again, since
    /// ChangePage stopped both.
    /// </summary>
    IEnumerator GoToPage(int p) 
    {
        //The page it should be at
        targetPos = new Vector2(p * 6, 0);
        while(new Vector2(transform.position.x, transform.position.y) != targetPos) {
            
            //Gets the distance
            float moveSpeed = Vector2.Distance(transform.position, targetPos) + 2f;

            //Moves the transform toward the position
            transform.position = Vector2.MoveTowards(transform.position, targetPos, Time.deltaTime * moveSpeed);
            yield return new WaitForEndOfFrame();
        }

        //Moves and produces again
        StartCoroutine(Move());
        StartCoroutine(Produce());
    }

    /// <summary>
    /// Retrieves the other generation (Used for texting if it is higher than the current generation)
    /// </summary>
    /// <returns></returns>
    private float getOtherGeneration() 
    {
        // Returns this being's own generation as a float.
        return generation;
    }

    /// <summary>
    /// Upgrades the beings stats
    /// </summary>
    /// <param name="st"></param>
    /// <param name="sp"></param>
    /// <param name="l"></param>
    public void IncreaseStat(bool st, bool sp, bool l)
    {
        // Only one stat rises per call; strength wins over speed, and speed over luck, if more
        // than one flag is set.
        if(st) 
        {
            //Increases the strength stat
            stats[0] ++;
            Debug.Log("Strength upgraded");
        } 
        else if(sp) 
        {
            //Increases the speed stat
            stats[1] ++;
        } 
        else if(l) 
        {
            //Increases the luck stat
            stats[2] ++;
        }

        //Saves the stats
        for (int i = 0; i < 3; i++) 
        {
            // Saved for the whole generation in GameStatus, so newly spawned beings of this
            // generation pick the stats up in SetBeing.
            gameStatus.SetGenStat(generation, i, stats[i]);
        }

        //Upgrades the sprite of the being
        spriteRenderer.sprite = generationSpritesArray[generation].sprites[gameStatus.getGenSpriteIndex(generation)];

        //Updates the texts
        gameStatus.UpdateAllText();

        //Applies the stats
        ApplyStats();
    }

    /// <summary>
    /// Applies the stats for the produce power, speed and luck
    /// </summary>
    public void ApplyStats() 
    {
        //Makes the power to produce exponential
        producePower = Mathf.Pow(4, stats[0]);

        //Makes the produce interval time faster based on speed
        produceIntervalTime = 4f / Mathf.Pow(4, stats[1]);
        // produceIntervalTime is 4 over 4 to the speed stat, e.g. speed 5 gives about 0.0039 s;
        // above speed 4, currencyAdjust grows by 4 per level and rescales both the interval and
        // the payout.
        if(stats[1] > 4) 
        {
            //Adjusts the currency by a power of 4 if speed is higher than 4
            currencyAdjust = Mathf.Pow(4, stats[1] - 4);
            // The adjust is only ever raised here, never set back, and it is a serialized field,
            // so the prefab's value applies until speed passes 4.
            Debug.Log("4^" + (stats[1] - 4) + " = " + currencyAdjust);
        }

        //Makes the extrachance appear and make a high chance
        produceExtraChance = 5f + (stats[2] * 2.5f);

        //Makes the multiplier much higher
        produceExtraMultiplier = Mathf.Pow(8, stats[2] + 1);

        //Changes the page in conjunction with the immediate movement
        ChangePage();

        //Spawns and changes the UI text in the generation panel
        genInfoUI.SpawnPanel(generation);
    }

    /// <summary>
    /// Read by UI code to show this generation's numbers.
    /// </summary>
    public float GetProducePower() 
    {
        return producePower;
    }

    public float GetProduceIntervalTime() 
    {
        return produceIntervalTime;
    }

    public float GetProduceExtrChance() 
    {
        return produceExtraChance;
    }

    public float GetProduceExtraMultiplier() 
    {
        return produceExtraMultiplier;
    }

    public int GetGen() 
    {
        return generation;
    }

    /// <summary>
    /// Sets the generation to the according layer
    /// </summary>
    /// <param name="g"></param>
    /// <returns></returns>
    private int GetGenLayer(int g) 
    {
        // Generation g uses layer g+9, so layer 8 stays free for the self-ignore step in
        // CheckRaycast; generations 0 to 11 need layers 9 to 20.
        return g + 9;
    }
    
    /// <summary>
    /// Class for the sprites
    /// </summary>
    [System.Serializable]
    public class array 
    {
        /// <summary>
        /// Each generation has up to 7 sprite variants, chosen by GameStatus's sprite index.
        /// </summary>
        public Sprite[] sprites =  new Sprite[7];
    }
}
