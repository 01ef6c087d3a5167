/*
 * Marks an object for saving, and its flags choose which properties count. In Awake the object
 * checks that its full hierarchy name is unique and that it has an ancestor named SaveMe, and logs
 * a warning for either failure.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SaveMe : MonoBehaviour
{
    
    [Header("-=[Általános]=-")]
    public bool position;
    public bool rotation;
    public bool localScale;
    public bool visibility;
    public bool animationState;
    [Header("-=[Speciális]=-")]
    public bool ajto;

    [HideInInspector]
    public bool prefab = true;
    string parentName = "SaveMe";
 
    void Start()
    {
    }

    void Awake()
    {
        if (!enabled)
            return;
        prefab = false;
        string temp = name;
        string fullname = TheGame.GetFullName(gameObject);
        // Renaming itself for a moment means Find on the full name cannot return this object, so
        // any hit is another object with the same path.
        gameObject.name = name + "_temp";
        GameObject t = GameObject.Find(fullname);
        gameObject.name = temp;
        if (t != null)
        {
            Debug.Log("Object <color=red>" + temp + "</color> name is not unique!! at It needs if you use SaveMe script!");
            Debug.Log(t.transform.position);
            
        }
        
        GameObject parentObj = YourParentIs(parentName, gameObject);
        if (parentObj == null)
        {
            Debug.Log("<color=red>Nincs " + parentName + " szülője a " + TheGame.GetFullName(gameObject) + "-nek!!!! a </color>" + SceneManager.GetActiveScene().name);
        }


    }

    /// <summary>
    /// Walks up from childObj, the object itself included, and returns the first object named name,
    /// or null at the root.
    /// </summary>
    GameObject YourParentIs(string name, GameObject childObj)
    {
        GameObject save = null;
        if (childObj.name == name)
        {
            save = childObj;
        }
        else if(childObj.transform.parent != null)
        {
            save = YourParentIs(name, childObj.transform.parent.gameObject);

        }
        else
        {
            save = null;
        }
        return save;
    }
}
