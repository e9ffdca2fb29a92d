namespace CALRIRIX.EditPosition
{
	/// <summary>
	/// Lifecycle states of a single order; rejection and full fill end it, while a partial fill may
	/// be followed by further fills.
	/// </summary>
	public enum EOrderState
	{
		/// <summary>
		/// Order not yet sent.
		/// </summary>
		ORDER_NOT_SENT,

		/// <summary>
		/// Order is sent.
		/// </summary>
		ORDER_SENT,

		/// <summary>
		/// Order Confirmed by the server.
		/// </summary>
		ORDER_CONFIRMED,

		/// <summary>
		/// Order is rejected by the server
		/// </summary>
		ORDER_REJECTED,

		/// <summary>
		/// Order is filled.
		/// </summary>
		ORDER_FILL,

		/// <summary>
		/// Order is partially filled.
		/// </summary>
		ORDER_PARTIAL_FILL
	}
}
