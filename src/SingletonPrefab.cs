/*
 * Lazy singleton for MonoBehaviour views. The first Instance read looks for a scene object named
 * after T. Otherwise it loads the prefab named by T's PrefabAttribute and places it under the main
 * canvas at the given sibling index, falling back to an empty object. The component of type T is
 * then taken from that object or added to it.
 */
using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Names the Resources path and the canvas sibling position for a SingletonPrefab. An unset or
/// empty name falls back to the type name.
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = true)]
public class PrefabAttribute : Attribute
{
    public string name;
    public int siblingIndex;

    public PrefabAttribute()
    {
    }

    /// <summary>
    /// Positional form, used as [Prefab("Prefabs/DialogGameOver", 100)]; the other views set name
    /// and siblingIndex as named fields.
    /// </summary>
    public PrefabAttribute(string name, int siblingIndex)
    {
        this.name = name;
        this.siblingIndex = siblingIndex;
    }
}

public abstract class SingletonPrefab<T> : BaseBehaviour where T : SingletonPrefab<T>
{
    /// <summary>
    /// Static fields of a generic class exist once per closed type, so each T has its own instance
    /// and lock.
    /// </summary>
    static T _instance = default(T);
    static object _lock = new object();

    public static bool IsAwake
    {
        get
        {
            return _instance != null;
        }
    }

    public static T Instance
    {
        get
        {
            // Only one caller at a time runs the creation path.
            lock (_lock)
            {
                if (_instance == null)
                {
					// The lookup uses the bare type name, e.g. "DialogConfirmPrefab". A new object
					// is given the same name, so a later lookup finds it.
					string name = typeof(T).Name.ToString();
					GameObject gameObject = GameObject.Find(name);

					if (gameObject == null) {

						if (Attribute.IsDefined(typeof(T), typeof(PrefabAttribute))) {
							PrefabAttribute prefabAttr = (PrefabAttribute) PrefabAttribute.GetCustomAttribute(typeof(T), typeof(PrefabAttribute));

							try {
								if (!string.IsNullOrEmpty(prefabAttr.name)) {
                                    // A failed load or instantiate is caught and logged.
                                    // gameObject then stays null and an empty object is created
                                    // below, so T is added bare, without the prefab's children.
                                    gameObject = (GameObject)Instantiate(Resources.Load(prefabAttr.name, typeof(GameObject)));
                                } else {
                                    gameObject = (GameObject)Instantiate(Resources.Load(name, typeof(GameObject)));
                                }
                                // MainCanvas is preferred, then an object named Canvas; with
                                // neither, the object stays at the scene root.
                                GameObject mainCanvas = GameObject.Find("MainCanvas");
                                if(mainCanvas == null)
                                {
                                    mainCanvas = GameObject.Find("Canvas");
                                }

                                if (mainCanvas != null) {
									gameObject.transform.SetParent( mainCanvas.gameObject.transform );
									gameObject.transform.localScale = Vector3.one;
									gameObject.transform.localPosition = Vector3.zero;
									gameObject.transform.SetSiblingIndex( prefabAttr.siblingIndex );
								}

							} catch (Exception e) {
								AppUtils.LogError(e.Message);
							}
						} 
						
						if (gameObject == null) {
							gameObject =  new GameObject();
						}

						// Newly created objects at the scene root survive scene loads; those under a
						// canvas go with it, and objects found by name are not marked.
						DontDestroyOnLoad(gameObject);
						gameObject.name = name;
					}

					// If the found or loaded object lacks T, T is added to it.
					_instance = gameObject.GetComponent<T>();

					if (_instance == null) {
						_instance = gameObject.AddComponent<T>();
					}
                }

                return _instance;
            }
        }
    }
    
    /// <summary>
    /// Reparents to parentObj when one is given; null leaves the parent unchanged.
    /// </summary>
    public void Load (GameObject parentObj = null) {
        SetParent (parentObj);
    }

    protected virtual void Reset()
    { 
        
    }

    protected void SetParent (GameObject parentGO)
    {
        if (parentGO != null)
            transform.parent = parentGO.transform;
    }
}
