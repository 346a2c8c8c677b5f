// Stand-in for the maker's Ecng.Serialization library: the schema field of a member named by an expression.
namespace Ecng.Serialization
{
	using System;
	using System.Linq.Expressions;
	using System.Reflection;

	/// <summary>
	/// A member read from an expression, with the field that stores it.
	/// </summary>
	public class ReflectedMember
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ReflectedMember"/>.
		/// </summary>
		public ReflectedMember(MemberInfo member)
		{
			Member = member ?? throw new ArgumentNullException(nameof(member));
			Schema = new Field(member.Name);
		}

		/// <summary>The member.</summary>
		public MemberInfo Member { get; }

		/// <summary>The field that stores the member.</summary>
		public Field Schema { get; }
	}

	/// <summary>
	/// Members named by expressions.
	/// </summary>
	public static class Reflector2
	{
		/// <summary>The member that the expression reads, as in <c>e => e.Id</c>.</summary>
		public static ReflectedMember GetMemberInfo<T, TMember>(Expression<Func<T, TMember>> expression)
		{
			if (expression == null)
				throw new ArgumentNullException(nameof(expression));

			if (expression.Body is not MemberExpression body)
				throw new ArgumentException(nameof(expression));

			return new ReflectedMember(body.Member);
		}
	}
}
