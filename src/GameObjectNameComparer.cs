using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameObjectNameComparer : IComparer<GameObject>{
    /// <summary>
    /// Sorts in descending order of the number in parentheses. For example, "Car (3)" comes before
    /// "Car (1)". A name without a number, such as "Car", counts as 0.
    /// </summary>
    public int Compare(GameObject objectX, GameObject objectY){
        int valX = GetId(objectX);
        int valY = GetId(objectY);
        return valY.CompareTo(valX);
    }

    private int GetId(GameObject obj) {
            int start = obj.name.IndexOf('(') + 1;
            int end = obj.name.IndexOf(')');
            return end < start ? 0 : int.Parse(obj.name.Substring(start, end - start));
        }
}
