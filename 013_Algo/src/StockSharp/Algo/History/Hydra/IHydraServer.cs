namespace StockSharp.Algo.History.Hydra
{
	using System;
	using System.ServiceModel;

	using StockSharp.BusinessEntities;

	/// <summary>
	/// The contract of a Hydra history server.
	/// </summary>
	[ServiceContract]
	public interface IHydraServer
	{
		/// <summary>
		/// Open a session.
		/// </summary>
		[OperationContract]
		Guid Login(string login, string password);

		/// <summary>
		/// The securities the server knows that are not among the ids.
		/// </summary>
		[OperationContract]
		Security[] GetNewSecurities(Guid sessionId, string[] securityIds);

		/// <summary>
		/// The packed data of the securities on the date.
		/// </summary>
		[OperationContract]
		byte[] GetSecuritiesData(Guid sessionId, string[] securityIds, DateTime date);
	}
}
