/*
 * Defines a two-value option type within the Facebook namespace.
 */
using UnityEngine;

namespace Facebook
{
    public enum IfNotExist
    {
        AddNew,
        ReturnNull
    }
}
