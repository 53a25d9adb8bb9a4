/*
 * On Awake, gives the entity its object name as Id when none is set, and moves it and its
 * registered sub-colliders onto the entity layer.
 */
using UnityEngine;

public class TPEntity : TPBehavior
{
	public string Id;

	protected override void Awake()
    { 
        base.Awake();
		// Only an empty Id falls back to the name; a null Id stays null.
		if (Id == string.Empty)
        {
			Id = name;
        }

        // Objects already placed on a non-default layer keep it.
        if (gameObject.layer == Constants.__LAYER_DEFAULT)
        {
            gameObject.layer = Constants.__LAYER_ENTITY;
        }

        RegisterSubComponents<TPSubCollider>(false);
        DoToAllSubComponents<TPSubCollider>((sc) => 
        {
            sc.gameObject.layer = Constants.__LAYER_ENTITY;
        });
    }

	// -----------------
	public override void Init()
	{
		base.Init();
	}
	
	// -----------------
	protected override void Update()
	{
		base.Update();
    }
}
