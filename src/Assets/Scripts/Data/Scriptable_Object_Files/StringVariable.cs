/*
 * Asset holding one string at runtime; an auto-property, so Unity does not serialize the value.
 */
using UnityEngine;

/// <summary>シーンをまたいで文字列(次に読むマップ名など)を渡す</summary>
[CreateAssetMenu(menuName = "Scriptable Objects/Variables/String")]
public class StringVariable : ScriptableObject
{
    public string RunTimeValue { get; set; }
}
