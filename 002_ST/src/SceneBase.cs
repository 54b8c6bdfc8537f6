/*
 * Empty subclass of ST.Scene from which scenes such as Scene_Credit derive.
 */
using UnityEngine;

public class SceneBase : ST.Scene
{
}
