/*
 * Builds 32-bit gateway messages: the constructor creates the native factory, SetOption
 * initialises it with a replication directory and scheme name, and CreateMessage wraps each named
 * message in P2MessageAdapter.
 */
using P2ClientGateMTA32;

sealed class MessageFactoryAdapter2 : IMessageFactory
{
	private readonly CP2BLMessageFactory _factory;

	public MessageFactoryAdapter2()
	{
		_factory = new CP2BLMessageFactoryClass();
	}

	void IMessageFactory.SetOption(string replDir, string schemeName)
	{
		_factory.Init(replDir, schemeName);
	}

	IGatewayMessage IMessageFactory.CreateMessage(string name)
	{
		return new P2MessageAdapter(_factory.CreateMessageByName(name));
	}
}
