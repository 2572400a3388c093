/*
 * Keeps the car and squirrel names in memory and loads them from SaveData when a game continues.
 * Each update is tracked, stored here and saved.
 */
using UnityEngine;

public class PersistentData : MonoBehaviour
{
    public string CarName;
    public string SquirrelName;

    public void Init(bool newGame)
    {
        // On a new game the fields keep their inspector values.
        if (!newGame)
        {
            InitialiseSavedValues();
        }
    }

    private void InitialiseSavedValues()
    {
        CarName = SaveData.GetCarName();
        SquirrelName = SaveData.GetSquirrelName();
    }

    public void UpdateCarName(string name)
    {
        Tracking.TrackNamedCar(name);
        CarName = name;
        SaveData.SaveCarName(name);
    }

    public void UpdateSquirrelName(string name)
    {
        Tracking.TrackNamedSquirrel(name);
        SquirrelName = name;
        SaveData.SaveSquirrel(name);
    }
}
