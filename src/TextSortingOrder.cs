/*
 * Applies the inspector-set sortingOrder to this TextMesh's renderer on Awake.
 */
using UnityEngine;

public class TextSortingOrder : MonoBehaviour
{
    public int sortingOrder = -1;

    void Awake()
    {
        this.GetComponent<TextMesh>().GetComponent<Renderer>().sortingOrder = sortingOrder;
    }
}
