/*
 * Lazily created singleton that hands out FormulaObject instances bound to a FormulaHost. The
 * constructor fills catchObjects with one FormulaObject per entry in
 * FormulaData.Instance.Formulas, yet CreateFormula always builds a new object. The name overload
 * finds the matching entry and passes its idx field on.
 */
using UnityEngine;

namespace FormulaBase {
	public class FormulaManager{

	private static FormulaManager instance;
	private FormulaObject[] catchObjects;

	public FormulaManager(){
		// With no formulas configured, the constructor returns early and catchObjects stays null.
		if (FormulaData.Instance.Formulas == null  ||  FormulaData.Instance.Formulas.Length <= 0) {
			return ;
		}
		catchObjects = new FormulaObject[FormulaData.Instance.Formulas.Length];
		for (int i = 0; i < FormulaData.Instance.Formulas.Length; i++) {
			catchObjects[i] = new FormulaObject(i);
		}
	}

	public static FormulaManager Instance {
		get {
			if (instance == null) {
				instance = new FormulaManager ();
			}
			return instance;
		}
	}


	public FormulaObject CreateFormula(FormulaHost host , int idx){
		FormulaObject target =  new FormulaObject(idx);
		target.SetHost (host);
		return target;
	}

	public FormulaObject CreateFormula(FormulaHost host , string name){
		int idx = -1;
		for(int i=0;i<FormulaData.Instance.Formulas.Length;i++){
			FormulaStruct fs = FormulaData.Instance.Formulas[i];
			// The first entry with this name wins; if none matches, idx stays -1 and null is
			// returned.
			if(name == fs.name){
				idx = fs.idx;
				break;
			}
		}
		if(idx < 0){
			return null;
		}
		return CreateFormula (host, idx);
	}



}

}
