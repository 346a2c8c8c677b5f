/*
 * Wraps the COM message factory behind IMessageFactory: options go to its Init call, and each
 * message created by name is wrapped in BlMessage.
 */
using P2ClientGateMTA64;

internal sealed class MessageFactoryAdapter : IMessageFactory
{
	private readonly CP2BLMessageFactory _factory;

	public MessageFactoryAdapter()
	{
		_factory = new CP2BLMessageFactoryClass();
	}

	void IMessageFactory.SetOption(string appName, string revision)
	{
		((IP2BLMessageFactory)_factory).Init(appName, revision);
	}

	IGatewayMessage IMessageFactory.CreateMessage(string fullName)
	{
		return new BlMessage(((IP2BLMessageFactory)_factory).CreateMessageByName(fullName));
	}
}
