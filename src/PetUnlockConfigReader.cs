/*
 * Lazily created singleton reader tied to the PetBuy_Base config name; its Init only returns early
 * when data is already held.
 */
using UnityEngine;
using DYConfigLib;

public class PetUnlockConfigReader : BaseConfigReader{

	private static PetUnlockConfigReader instance = null;
	private const string CONFIG_NAME = "PetBuy_Base";

	public static PetUnlockConfigReader Instance {
		get {
			if (instance == null) {
				instance = new PetUnlockConfigReader ();
			}
			return instance;
		}
	}
	
	public PetUnlockConfigReader(){
		
	}
	
	public override void Init(){
		
		if (GetDataCount() > 0) {
			return;
		}
	}
}
