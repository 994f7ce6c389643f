/*
 * Inspector attribute carrying an optional label, used on BaseLevel.allowedCategories.
 */
using UnityEngine;

namespace Hexagon{

	public class EnumFlagsAttribute : PropertyAttribute {

		public string enumName;

		public EnumFlagsAttribute(){
		}

		public EnumFlagsAttribute(string name){
			enumName = name;
		}
	}
}
