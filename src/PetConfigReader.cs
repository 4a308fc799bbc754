/*
 * Lazily created singleton reader tied to the Pet_Base config name; its Init only returns early
 * when data is already held.
 */
using UnityEngine;
using DYConfigLib;

public class PetConfigReader : BaseConfigReader{

	private static PetConfigReader instance = null;
	private const string CONFIG_NAME = "Pet_Base";

	public static PetConfigReader Instance {
		get {
			if (instance == null) {
				instance = new PetConfigReader ();
			}
			return instance;
		}
	}

	public PetConfigReader(){

	}

	public override void Init(){

		if (GetDataCount() > 0) {
			return;
		}
	}


}
