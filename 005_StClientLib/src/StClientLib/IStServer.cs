// Stand-in for the SmartCOM type library's interop declarations (StClientLib): the server interface the client calls.
namespace StClientLib
{
	using System;

	/// <summary>
	/// The calls of the SmartCOM server; answers come back as the events of <see cref="_IStClient_Event"/>.
	/// </summary>
	public interface IStServer
	{
		void connect(string ip, ushort port, string login, string password);
		void disconnect();
		bool IsConnected();
		void GetSymbols();
		void GetPrortfolioList();
		void ListenQuotes(string symbol);
		void CancelQuotes(string symbol);
		void ListenBidAsks(string symbol);
		void CancelBidAsks(string symbol);
		void ListenTicks(string symbol);
		void CancelTicks(string symbol);
		void ListenPortfolio(string portfolio);
		void CancelPortfolio(string portfolio);
		void PlaceOrder(string portfolio, string symbol, StOrder_Action action, StOrder_Type type, StOrder_Validity validity, double price, double amount, double stop, int cookie);
		void CancelOrder(string portfolio, string symbol, string orderid);
		void CancelAllOrders();
		void MoveOrder(string portfolio, string orderid, double targetPrice);
		void GetTrades(string symbol, DateTime from, int count);
		void GetBars(string symbol, StBarInterval interval, DateTime since, int count);
	}
}
