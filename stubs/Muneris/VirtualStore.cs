// Stand-in for the Muneris SDK (store, ads, Facebook, push): the virtual store (Muneris.VirtualStore) over the catalogue.txt shipped beside it; purchases answer unpaid. Not the real SDK.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace Muneris.VirtualStore
{
	public interface IVirtualStoreCallback
	{
		void OnProductsQuery(List<Product> products, VirtualStoreException exception);
		void OnProductPackagesQuery(List<ProductPackage> productPackages, VirtualStoreException exception);
		void OnProductPackagePurchase(ProductPackage productPackage, VirtualStoreException exception);
		void OnProductPackageRestore(List<ProductPackage> productPackages, VirtualStoreException exception);
		void OnProductPackageDefer(ProductPackage productPackage, VirtualStoreException exception);
	}

	public interface IProductMessageCallback
	{
		void OnProductMessageReceive(ProductMessage productMessage);
	}

	public interface IPurchaseStatusCallback
	{
		void OnProductPurchaseComplete(ProductPackage productPackage);
		void OnProductPurchaseFail(ProductPackage productPackage, VirtualStoreException e);
		void OnProductPurchaseCancel(ProductPackage productPackage);
		void OnProductRestoreComplete(ArrayList productPackages);
		void OnProductRestoreFail(VirtualStoreException e);
	}

	public class Product
	{
		public string ProductId { get; private set; }

		internal Product(string productId)
		{
			ProductId = productId;
		}
	}

	public class ProductPackageBundle
	{
		public Product Product { get; private set; }
		public int Quantity { get; private set; }

		internal ProductPackageBundle(Product product, int quantity)
		{
			Product = product;
			Quantity = quantity;
		}
	}

	public class AppStoreInfo
	{
		public string LocalPriceWithCurrency { get; private set; }

		internal AppStoreInfo(string localPriceWithCurrency)
		{
			LocalPriceWithCurrency = localPriceWithCurrency;
		}
	}

	public class ProductPackage
	{
		public string PackageId { get; private set; }
		public string Name { get; private set; }
		public AppStoreInfo AppStoreInfo { get; private set; }
		public List<ProductPackageBundle> ProductPackageBundles { get; private set; }

		internal ProductPackage(string packageId, string name, AppStoreInfo appStoreInfo, List<ProductPackageBundle> bundles)
		{
			PackageId = packageId;
			Name = name;
			AppStoreInfo = appStoreInfo;
			ProductPackageBundles = bundles;
		}

		public override string ToString()
		{
			string s = "ProductPackage " + PackageId + " (" + Name + ", " + (AppStoreInfo == null ? "no price" : AppStoreInfo.LocalPriceWithCurrency) + "):";
			foreach (ProductPackageBundle bundle in ProductPackageBundles)
				s += " " + bundle.Product.ProductId + " x" + bundle.Quantity;
			return s;
		}
	}

	// What the store sends when a package is paid for: its bundles, from the source "iap".
	public class ProductMessage : TextMessage
	{
		public string Source { get; private set; }
		public List<ProductPackageBundle> ProductPackageBundles { get; private set; }

		internal ProductMessage(string source, string text, List<ProductPackageBundle> bundles) : base(text)
		{
			Source = source;
			ProductPackageBundles = bundles;
		}

		public override string ToString()
		{
			string s = "ProductMessage from " + Source + ":";
			foreach (ProductPackageBundle bundle in ProductPackageBundles)
				s += " " + bundle.Product.ProductId + " x" + bundle.Quantity;
			return s;
		}
	}

	public class VirtualStoreException : Exception
	{
		public VirtualStoreException(string message) : base(message)
		{
		}
	}

	public class VirtualStorePurchaseCancelledException : VirtualStoreException
	{
		public VirtualStorePurchaseCancelledException(string message) : base(message)
		{
		}
	}

	public static class VirtualStore
	{
		// Set only by a test: the next purchase of a catalogue package answers paid (then the switch goes off again).
		public static bool TestPaysNext;

		static List<ProductPackage> catalogue;

		// Answers OnProductPackagesQuery with the catalogue's packages (all of them when no id is given).
		public static void QueryProductPackages(string[] packageIds)
		{
			List<ProductPackage> found = new List<ProductPackage>();
			VirtualStoreException exception = null;
			try
			{
				foreach (ProductPackage package in Catalogue())
					if (packageIds == null || packageIds.Length == 0 || Array.IndexOf(packageIds, package.PackageId) >= 0)
						found.Add(package);
			}
			catch (Exception e)
			{
				exception = new VirtualStoreException("store catalogue unreadable: " + e.Message);
			}
			global::Muneris.Muneris.Dispatch<IVirtualStoreCallback>(c => c.OnProductPackagesQuery(new List<ProductPackage>(found), exception));
		}

		// Answers unpaid (OnProductPackagePurchase with a VirtualStoreException): this player has no store to pay through.
		// Only when a test has set TestPaysNext does a catalogue package answer paid: OnProductPackagePurchase with no
		// exception, then OnProductMessageReceive with the package's bundles.
		public static void Purchase(string packageId)
		{
			ProductPackage package = Find(packageId);
			if (package == null)
			{
				ProductPackage unknown = new ProductPackage(packageId, packageId, null, new List<ProductPackageBundle>());
				VirtualStoreException unknownException = new VirtualStoreException("unknown package: " + packageId);
				global::Muneris.Muneris.Dispatch<IVirtualStoreCallback>(c => c.OnProductPackagePurchase(unknown, unknownException));
				return;
			}
			if (!TestPaysNext)
			{
				VirtualStoreException unpaid = new VirtualStoreException("purchase of " + packageId + " not paid: no store to pay through");
				global::Muneris.Muneris.Dispatch<IVirtualStoreCallback>(c => c.OnProductPackagePurchase(package, unpaid));
				return;
			}
			TestPaysNext = false;
			global::Muneris.Muneris.Dispatch<IVirtualStoreCallback>(c => c.OnProductPackagePurchase(package, null));
			ProductMessage message = new ProductMessage("iap", string.Empty, package.ProductPackageBundles);
			global::Muneris.Muneris.Dispatch<IProductMessageCallback>(c => c.OnProductMessageReceive(message));
		}

		static ProductPackage Find(string packageId)
		{
			try
			{
				foreach (ProductPackage package in Catalogue())
					if (package.PackageId == packageId)
						return package;
			}
			catch (Exception)
			{
			}
			return null;
		}

		static List<ProductPackage> Catalogue()
		{
			if (catalogue == null)
			{
				List<ProductPackage> packages = new List<ProductPackage>();
				using (Stream stream = typeof(VirtualStore).Assembly.GetManifestResourceStream("Muneris.catalogue.txt"))
				using (StreamReader reader = new StreamReader(stream))
				{
					string line;
					while ((line = reader.ReadLine()) != null)
					{
						line = line.Trim();
						if (line.Length == 0 || line.StartsWith("#"))
							continue;
						string[] fields = line.Split('|');
						if (fields.Length != 4)
							throw new FormatException("catalogue line needs 4 fields: " + line);
						List<ProductPackageBundle> bundles = new List<ProductPackageBundle>();
						foreach (string bundle in fields[3].Split(','))
						{
							int x = bundle.LastIndexOf(" x ");
							if (x < 0)
								throw new FormatException("catalogue bundle needs 'product x quantity': " + bundle);
							bundles.Add(new ProductPackageBundle(new Product(bundle.Substring(0, x).Trim()), int.Parse(bundle.Substring(x + 3).Trim())));
						}
						packages.Add(new ProductPackage(fields[0].Trim(), fields[1].Trim(), new AppStoreInfo(fields[2].Trim()), bundles));
					}
				}
				catalogue = packages;
			}
			return catalogue;
		}
	}
}
