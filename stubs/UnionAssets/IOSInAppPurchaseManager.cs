// Stand-in for the iOS store plugin (not the plugin): nothing is bought. The store answers in
// the next frame, as the device does: loadStore -> "store_kit_initialized", buyProduct ->
// "transaction_complete" with state Failed (unpaid), restorePurchases ->
// "restore_transaction_failed". Only a test's own call to answerNextTransaction changes the
// state of the next transaction.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnionAssets.FLE {

	public enum InAppPurchaseState { Purchased, Restored, Deferred, Failed }

	public class IOSStoreKitResponse {
		public string productIdentifier;
		public InAppPurchaseState state;
	}

	public class IOSStoreKitVerificationResponse {
		public string originalJSON;
	}

	public class IOSInAppPurchaseManager : EventDispatcher {
		private static IOSInAppPurchaseManager _instance;
		private readonly List<string> productIds = new List<string>();
		private readonly List<Action> answers = new List<Action>();
		private InAppPurchaseState nextState = InAppPurchaseState.Failed;

		// One manager in the scene, made on first use (again after the scene is emptied).
		public static IOSInAppPurchaseManager instance {
			get {
				if (!_instance) _instance = new GameObject("IOSInAppPurchaseManager").AddComponent<IOSInAppPurchaseManager>();
				return _instance;
			}
		}

		public bool IsStoreLoaded { get; private set; }

		public void addProductId(string productId) {
			if (!productIds.Contains(productId)) productIds.Add(productId);
		}

		public void loadStore() {
			answers.Add(() => { IsStoreLoaded = true; dispatch("store_kit_initialized"); });
		}

		public void buyProduct(string productId) {
			IOSStoreKitResponse response = new IOSStoreKitResponse { productIdentifier = productId, state = nextState };
			nextState = InAppPurchaseState.Failed;
			answers.Add(() => dispatch("transaction_complete", response));
		}

		public void restorePurchases() {
			answers.Add(() => dispatch("restore_transaction_failed"));
		}

		// Test hook: the next buyProduct answers with this state instead of Failed.
		public void answerNextTransaction(InAppPurchaseState state) {
			nextState = state;
		}

		private void Update() {
			Action[] now = answers.ToArray();
			answers.Clear();
			foreach (Action answer in now) answer();
		}
	}
}
