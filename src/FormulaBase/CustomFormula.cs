/*
 * Maps a formula index to a fixed arithmetic expression over the parameters of a FormulaObject,
 * read by zero-based position through GetParamValue. Most indices return parameter 0 unchanged,
 * and the rest are sums, products or a base plus a product. Any index without a case yields 0.
 */
using UnityEngine;

namespace FormulaBase {
public class CustomFormula{

	public CustomFormula(){

	}

	/// <summary>
	/// Evaluates in float arithmetic with C# precedence, so in the mixed cases multiplication binds
	/// before addition.
	/// </summary>
	public static float Result(int idx ,FormulaObject formulaObject){

		FormulaStruct[] temps = FormulaData.Instance.Formulas;

		switch (idx) {
		// Product of parameters 0 to 3, doubled: 1, 2, 3 and 4 give 1*2*3*4*2 = 48.
		case 0: return  formulaObject.GetParamValue(0) 
				* formulaObject.GetParamValue(1)
				* formulaObject.GetParamValue(2)
				* formulaObject.GetParamValue(3) *2;
		// Parameter 0 plus the product of parameters 1 and 2: 5, 2 and 3 give 5 + 6 = 11, not 21.
		// Cases 2, 26, 29, 32 and 35 use the same expression.
		case 1: return formulaObject.GetParamValue(0) 
				+ formulaObject.GetParamValue(1) 
				* formulaObject.GetParamValue(2);
		case 2: return formulaObject.GetParamValue(0) 
				+ formulaObject.GetParamValue(1) 
				* formulaObject.GetParamValue(2);
		case 3: return formulaObject.GetParamValue(0) ;
		case 4: return formulaObject.GetParamValue(0) ;
		// Sum of parameters 0 to 4; case 19 computes the same sum.
		case 5: return formulaObject.GetParamValue(0) 
				+ formulaObject.GetParamValue(1) 
				+ formulaObject.GetParamValue(2) 
				+ formulaObject.GetParamValue(3) 
				+ formulaObject.GetParamValue(4) ;
		case 6: return formulaObject.GetParamValue(0) ;
		// Parameters 1 and 3 enter as 1 plus their value: 2, 0.5, 1 and 0.1 give 50*2*1.5*1*1.1 =
		// 165.
		case 7: return 50 * formulaObject.GetParamValue(0) 
				* (1 + formulaObject.GetParamValue(1)) 
				* formulaObject.GetParamValue(2) 
				* (1 + formulaObject.GetParamValue(3)) ;
		case 8: return formulaObject.GetParamValue(0) ;
		// Sum of the nine parameters at positions 0 to 8.
		case 9: return formulaObject.GetParamValue(0) 
				+ formulaObject.GetParamValue(1) 
				+ formulaObject.GetParamValue(2) 
				+ formulaObject.GetParamValue(3) 
				+ formulaObject.GetParamValue(4) 
				+ formulaObject.GetParamValue(5) 
				+ formulaObject.GetParamValue(6) 
				+ formulaObject.GetParamValue(7) 
				+ formulaObject.GetParamValue(8) ;
			
		case 10: return formulaObject.GetParamValue(0) ;
		case 11: return formulaObject.GetParamValue(0) ;
		case 12: return formulaObject.GetParamValue(0) ;
		case 13: return formulaObject.GetParamValue(0) ;
		case 14: return formulaObject.GetParamValue(0) ;
		case 15: return formulaObject.GetParamValue(0) ;
		case 16: return formulaObject.GetParamValue(0) ;
		case 17: return formulaObject.GetParamValue(0) ;
		case 18: return formulaObject.GetParamValue(0) ;
		case 19: return formulaObject.GetParamValue(0)
						+ formulaObject.GetParamValue(1) 
							+ formulaObject.GetParamValue(2) 
							+ formulaObject.GetParamValue(3) 
							+ formulaObject.GetParamValue(4) ;
		
		case 20: return formulaObject.GetParamValue(0) ;
		case 21: return formulaObject.GetParamValue(0) ;
		case 22: return formulaObject.GetParamValue(0) ;
		case 23: return formulaObject.GetParamValue(0) ;
		case 24: return formulaObject.GetParamValue(0) ;
		case 25: return formulaObject.GetParamValue(0) ;
		case 26: return formulaObject.GetParamValue(0) 
				+ formulaObject.GetParamValue(1) 
				* formulaObject.GetParamValue(2) ;
		case 27: return formulaObject.GetParamValue(0) ;
		case 28: return formulaObject.GetParamValue(0) ;
		case 29: return formulaObject.GetParamValue(0) 
				+ formulaObject.GetParamValue(1) 
				* formulaObject.GetParamValue(2) ;
		case 30: return formulaObject.GetParamValue(0) ;
		case 31: return formulaObject.GetParamValue(0) ;
		case 32: return formulaObject.GetParamValue(0) 
				+ formulaObject.GetParamValue(1) 
				* formulaObject.GetParamValue(2) ;
		case 33: return formulaObject.GetParamValue(0) ;
		case 34: return formulaObject.GetParamValue(0) ;
		case 35: return formulaObject.GetParamValue(0) 
				+ formulaObject.GetParamValue(1) 
				* formulaObject.GetParamValue(2) ;
		case 36: return formulaObject.GetParamValue(0) ;
		case 37: return formulaObject.GetParamValue(0) ;
		case 38: return formulaObject.GetParamValue(0) ;
		case 39 : return formulaObject.GetParamValue(0) 
				+ formulaObject.GetParamValue(1) 
				+ formulaObject.GetParamValue(2) ;
		case 40: return formulaObject.GetParamValue(0) ;
		case 41: return formulaObject.GetParamValue(0) ;
		case 42: return formulaObject.GetParamValue(0) ;
		case 43: return formulaObject.GetParamValue(0) 
				+ formulaObject.GetParamValue(1) ;
		// Scales parameter 0 by 100: 0.25 gives 25.
		case 44: return formulaObject.GetParamValue(0) * 100;
		case 45: return formulaObject.GetParamValue(0) ;
		case 46: return formulaObject.GetParamValue(0) ;
		case 47: return formulaObject.GetParamValue(0) ;
		case 48: return formulaObject.GetParamValue(0) ;
		case 49: return formulaObject.GetParamValue(0) ;
		case 50: return formulaObject.GetParamValue(0) ;
		case 51: return formulaObject.GetParamValue(0) ;
		case 52: return formulaObject.GetParamValue(0) ;
		case 53: return formulaObject.GetParamValue(0) ;
		case 54: return formulaObject.GetParamValue(0) ;
		case 55: return formulaObject.GetParamValue(0) ;
		case 56: return formulaObject.GetParamValue(0) ;
		case 57: return formulaObject.GetParamValue(0) ;
		case 58: return formulaObject.GetParamValue(0) ;
		case 59: return formulaObject.GetParamValue(0) ;
		case 60: return formulaObject.GetParamValue(0) ;
		case 61: return formulaObject.GetParamValue(0) ;
		case 62: return formulaObject.GetParamValue(0) ;
		case 63: return formulaObject.GetParamValue(0) ;
		case 64: return formulaObject.GetParamValue(0) ;
		case 65: return formulaObject.GetParamValue(0) ;
		case 66: return formulaObject.GetParamValue(0) ;
		case 67: return formulaObject.GetParamValue(0) ;
		case 68: return formulaObject.GetParamValue(0) ;
		case 69: return formulaObject.GetParamValue(0) ;
		case 70: return formulaObject.GetParamValue(0) ;
		case 71: return formulaObject.GetParamValue(0) ;
		case 72: return formulaObject.GetParamValue(0) ;
		case 73: return formulaObject.GetParamValue(0) ;
		case 74: return formulaObject.GetParamValue(0) ;
		case 75: return formulaObject.GetParamValue(0) ;
		case 76: return formulaObject.GetParamValue(0) ;
		case 77: return formulaObject.GetParamValue(0) ;
		case 78: return formulaObject.GetParamValue(0) ;
		case 79: return formulaObject.GetParamValue(0) ;
		case 80: return formulaObject.GetParamValue(0) ;
		case 81: return formulaObject.GetParamValue(0) ;
		case 82: return formulaObject.GetParamValue(0) ;
		case 83: return formulaObject.GetParamValue(0) ;
		// Plain product of parameters 0 to 3; cases 86, 87 and 88 compute the same product.
		case 84: return formulaObject.GetParamValue(0) 
				* formulaObject.GetParamValue(1) 
				* formulaObject.GetParamValue(2) 
				* formulaObject.GetParamValue(3);
		// Like case 84, but parameters 2 and 3 enter as 1 plus their value: 10, 2, 0.5 and 0 give
		// 10*2*1.5*1 = 30.
		case 85: return formulaObject.GetParamValue(0) 
				* formulaObject.GetParamValue(1) 
				* (1+formulaObject.GetParamValue(2)) 
				* (1+formulaObject.GetParamValue(3));
		case 86: return formulaObject.GetParamValue(0) 
				* formulaObject.GetParamValue(1) 
				* formulaObject.GetParamValue(2) 
				* formulaObject.GetParamValue(3);
		case 87: return formulaObject.GetParamValue(0) 
				* formulaObject.GetParamValue(1) 
				* formulaObject.GetParamValue(2) 
				* formulaObject.GetParamValue(3);
		case 88: return formulaObject.GetParamValue(0) 
				* formulaObject.GetParamValue(1) 
				* formulaObject.GetParamValue(2) 
				* formulaObject.GetParamValue(3);
		// Product of parameters 0 to 2, shared by cases 89 through 93.
		case 89: return formulaObject.GetParamValue(0) 
				* formulaObject.GetParamValue(1) 
				* formulaObject.GetParamValue(2);
		case 90: return formulaObject.GetParamValue(0) 
				* formulaObject.GetParamValue(1) 
				* formulaObject.GetParamValue(2);
		case 91: return formulaObject.GetParamValue(0) 
				* formulaObject.GetParamValue(1) 
				* formulaObject.GetParamValue(2);
		case 92: return formulaObject.GetParamValue(0) 
				* formulaObject.GetParamValue(1) 
				* formulaObject.GetParamValue(2);
		case 93: return formulaObject.GetParamValue(0) 
				* formulaObject.GetParamValue(1) 
				* formulaObject.GetParamValue(2);
			
		// Indices outside 0 to 93, including negative ones, end here and give 0.
		default:
			return 0;
		}

	}

}
}
