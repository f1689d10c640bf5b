namespace Soomla.Store.Example {

	public static class SmashyAssets {

		// the store's product id of smashy i
		public static string product(int i) {
			return "smashy_" + i;
		}
	}
}
