/*
 * Builds the creative spawn menu and spawns its objects over the network. At start, one
 * CategoryBolt button is made per entry in Categories. Clicking a button calls LoadObjectList,
 * which records the category name, clears the slot list and fills it with SpawnItemSlot entries.
 * SpawnObject then uses CurrentCategory as the resource folder for PhotonNetwork.Instantiate, so
 * the last loaded category decides the prefab path. Npc and object counts are kept separately and
 * checked against their caps before each spawn.
 */
using UnityEngine;
using TMPro;
using Photon.Pun;

public class CreativeMenuManager : MonoBehaviour
{
    public static CreativeMenuManager instance;

    public SpawnableCategory[] Categories;

    [SerializeField] Transform Categoryparent;
    [SerializeField] Transform SpawnablesParent;
    [SerializeField] GameObject CategoryPrefab;
    [SerializeField] GameObject SpawnSlotPrefab;

    /// <summary>
    /// Used as the resource folder prefix in SpawnObject. It also decides whether the Mobs npc cap
    /// or the general object count applies.
    /// </summary>
    public string CurrentCategory = "Objects";

    public bool UseableInThisScene = true;

    /// <summary>
    /// Count of npcs spawned from the Mobs category. It is capped at 20 in SpawnObject and is not
    /// decremented anywhere in this class.
    /// </summary>
    public byte CurrentLocalNpc;
    public int SpawnedObjectsCount; 

    void Awake()
    {
        instance = this;
    }
    void Start()
    {
        LoadCategories();
    }

    void LoadCategories()
    {
        for (var counter = 0; counter < Categories.Length; counter++)
        {
            GameObject Category = Instantiate(CategoryPrefab);
            Category.transform.SetParent(Categoryparent);
            Category.transform.localScale = Vector3.one;

            Category.GetComponent<CategoryBolt>().SetInfo(Categories[counter]);
        }
    }

    public void LoadObjectList(SpawnableCategory Category)
    {
        CurrentCategory = Category.CategoryName;
   
        // Destroy is deferred to the end of the frame, so childCount and the child indices stay
        // stable while this loop runs.
        for (var counter = 0; counter < SpawnablesParent.childCount; counter++)
        {
            Destroy(SpawnablesParent.GetChild(counter).gameObject);
        }

        for (var counter = 0; counter < Category.SpawnableObjects.Length; counter++)
        {
            GameObject Category1 = Instantiate(SpawnSlotPrefab);
            Category1.transform.SetParent(SpawnablesParent);
            Category1.transform.localScale = Vector3.one;

            Category1.GetComponent<SpawnItemSlot>().SetSpawnButtonSlot(Category.SpawnableObjects[counter]);
        }

    }

    public void SpawnObject(SpawnableObject Object)
    {   
        if(!UseableInThisScene)
        {
            return;
        }

        // The general limit is checked first for every category, mobs included, but only non-mob
        // spawns raise SpawnedObjectsCount. At exactly 800 the next spawn is still allowed, so the
        // count can reach 801.
        if(SpawnedObjectsCount > 800)
            {
                PopupManager.Instance.MakePopup("Spawning limit reached.", false);
                return;
            }

        if(CurrentCategory == "Mobs")
        {
            // With 20 npcs already counted the spawn is refused. At 19 it goes ahead and the count
            // becomes 20.
            if(CurrentLocalNpc >= 20)
            {
                PopupManager.Instance.MakePopup("You can't have more than 20 npcs!", false);
                return;
            }
            CurrentLocalNpc++;
        }
        else
        {
            //controls how many spawnables u can spawn, npcs arent included
            SpawnedObjectsCount++;
        }

        PlayerSaveFile.Instance.AddRankXP(2);

        // The prefab is loaded by path: with the default category and a prefab named Crate, the
        // path is "Objects/Crate". The spawn spot is passed through Grid.SnapIntoPlaceInt first.
        GameObject X = PhotonNetwork.Instantiate(CurrentCategory + "/" + Object.SpawnObject.name, Grid.SnapIntoPlaceInt(PlayerObjectGrab.Instance.GetSpawnSpot().position), Quaternion.identity);

        var Grabbable = X.GetComponent<GrabbableObject>();
        if(Grabbable != null)
        {
            Grabbable.InitializeThis();
        }

        // A NavMeshAgent is moved with Warp to the same snapped point, rather than being left at
        // the instantiate position.
        var agent = X.GetComponent<UnityEngine.AI.NavMeshAgent>();
        if(agent != null)
        {
            agent.Warp(Grid.SnapIntoPlaceInt(PlayerObjectGrab.Instance.GetSpawnSpot().position));
        }

        // The spawn menu closes only after a spawn; every early return above leaves it open.
        MainInputController.Instance.OpenSpawnMenu(false);
    }
}
