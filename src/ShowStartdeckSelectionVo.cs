/*
 * Carries a success flag plus nested data listing the start decks and whether the tutorial was
 * already completed.
 */
namespace Dorrefen {
	public class ShowStartdeckSelectionVo {

		public bool success { get; set; }
		public ShowStartdeckSelectionVo.InnerDataClass data { get; set; }

		public ShowStartdeckSelectionVo() {
			
		}

		public class InnerDataClass {

			public ShopDeckDataVo[] startDecks { get; set; }
			public bool tutorialAlreadyCompleted { get; set; }

			public InnerDataClass() {
				
			}

		}

	}

}
