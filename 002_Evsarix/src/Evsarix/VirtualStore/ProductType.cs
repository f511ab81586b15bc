/*
 * Lists the three kinds of product: consumable, non-consumable and subscription.
 */
namespace Evsarix.VirtualStore
{
	public enum ProductType
	{
		Consumable, 
		NonConsumable, 
		Subscription
	}
}
