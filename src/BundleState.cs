/*
 * Names the load states of a bundle as string constants, which the resource managers store per
 * bundle name and compare against. The text of LOADING_RESULT_NEEDED is "LOADING_RESULT_REQUIRED",
 * so always compare through the constants.
 */
namespace Dorrefen
{
	public class BundleState 
	{
        public const string HARDCODED_IN_APP = "HARDCODED_IN_APP";
        public const string ERROR_WHILE_LOADING = "ERROR_WHILE_LOADING";
        public const string NOT_LOADED_AT_ALL = "NOT_LOADED_AT_ALL";
        public const string NOT_LOADED_BUT_IN_CACHE = "NOT_LOADED_BUT_IN_CACHE";
        public const string LOADING_RESULT_NEEDED = "LOADING_RESULT_REQUIRED";
        public const string LOADING_RESULT_CAN_BE_UNLOADED = "LOADING_RESULT_CAN_BE_UNLOADED";
        public const string IN_MEMORY = "IN_MEMORY";
		protected  ReferenceAtlasBindings  referenceAtlasBindings;

		public BundleState()
		{

		}
	}
}
