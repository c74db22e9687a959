/*
 * Inspector-editable list of Level records, each filled with placeholder defaults by its
 * constructor.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Level
{
    public string myStr;
    public int myInt;
    public string levelName;

    public Level()
    {
        Init();
    }
    public void Init()
    {
        myStr = "default";
        myInt = 1;
        levelName = "level name goes here blah blah";
    }
}

public class LevelDatabase : MonoBehaviour
{
    public List<Level> testA;

    /// <summary>
    /// Unity runs this constructor itself when creating the component; serialized values are
    /// applied afterward.
    /// </summary>
    public LevelDatabase()
    {
        Init();
    }

    public void Init()
    {
        testA = new List<Level>();
    }

}
