// Stands for HotChocolate.Data 15 (not served here): UseFiltering and its `where` argument over
// an IQueryable field (scalar fields of the item type, and/or), the filter convention that
// takes extra queryable field handlers, and the handler base the code derives from.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using HotChocolate.Data.Filters;
using HotChocolate.Data.Filters.Expressions;
using HotChocolate.Language;
using HotChocolate.Types;
using HotChocolate.Types.Descriptors;

namespace HotChocolate
{
    public static class FilteringSchemaBuilderExtensions
    {
        /// <summary>
        /// Returns the builder unchanged, whereas HotChocolate's AddFiltering registers the
        /// filtering convention and its input types on the schema.
        /// </summary>
        public static ISchemaBuilder AddFiltering(this ISchemaBuilder builder) => builder;
    }
}

namespace HotChocolate.Data
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)]
    public sealed class UseFilteringAttribute : ObjectFieldDescriptorAttribute
    {
        /// <summary>
        /// HotChocolate's comparable operation inputs also offer ngt, ngte, nlt and nlte, plus
        /// and/or fields, none of which exist here.
        /// </summary>
        private static readonly string[] s_comparable = { "eq", "neq", "gt", "gte", "lt", "lte", "in", "nin" };
        /// <summary>
        /// HotChocolate's string operation input also offers nstartsWith and nendsWith, plus and/or
        /// fields, none of which exist here.
        /// </summary>
        private static readonly string[] s_string = { "eq", "neq", "contains", "ncontains", "startsWith", "endsWith", "in", "nin" };

        protected override void OnConfigure(IDescriptorContext context, IObjectFieldDescriptor descriptor, MemberInfo member)
        {
            Type itemType = ((MethodInfo)member).ReturnType.GetGenericArguments()[0];
            var convention = context.GetConventionOrDefault<IFilterConvention>(() => new FilterConventionExtension(_ => { }), null);
            descriptor
                .Argument("where", a => a.Type(FilterType(context, itemType)))
                .Use(next => async ctx =>
                {
                    await next(ctx);
                    if (ctx.ArgumentValue<object>("where") is IDictionary<string, object> where && ctx.Result is IQueryable query)
                    {
                        var x = Expression.Parameter(itemType, "x");
                        var body = Predicate(convention, x, where, ctx.ArgumentLiteral<ObjectValueNode>("where"));
                        ctx.Result = query.Provider.CreateQuery(Expression.Call(typeof(Queryable), "Where", new[] { itemType },
                            query.Expression, Expression.Quote(Expression.Lambda(body, x))));
                    }
                });
        }

        private static IEnumerable<PropertyInfo> FilterableProperties(Type type) =>
            type.GetProperties().Where(p => p.PropertyType == typeof(string) || !typeof(IEnumerable).IsAssignableFrom(p.PropertyType)
                && (Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType) is Type t && (t.IsPrimitive || t.IsEnum || t == typeof(decimal) || t == typeof(DateTime) || t == typeof(TimeSpan)));

        private static T Cached<T>(IDescriptorContext context, string name, Func<T> create) where T : class
        {
            if (!context.ContextData.TryGetValue("Filter:" + name, out var type))
                context.ContextData["Filter:" + name] = type = create();
            return (T)type;
        }

        private static InputObjectType FilterType(IDescriptorContext context, Type itemType)
        {
            string name = itemType.Name + "FilterInput";
            return Cached(context, name, () => new InputObjectType(d =>
            {
                d.Name(name);
                d.Field("and").Type(new ListTypeNode(new NonNullTypeNode(new NamedTypeNode(name))));
                d.Field("or").Type(new ListTypeNode(new NonNullTypeNode(new NamedTypeNode(name))));
                foreach (var property in FilterableProperties(itemType))
                    d.Field(context.Naming.GetMemberName(property, MemberKind.InputObjectField)).Type(OperationType(context, property.PropertyType));
            }));
        }

        private static InputObjectType OperationType(IDescriptorContext context, Type type)
        {
            Type t = Nullable.GetUnderlyingType(type) ?? type;
            string[] operations = t == typeof(string) ? s_string : t == typeof(bool) ? new[] { "eq", "neq" } : t.IsEnum ? new[] { "eq", "neq", "in", "nin" } : s_comparable;
            string name = (t == typeof(string) ? "String" : t == typeof(bool) ? "Boolean" : t.IsEnum ? t.Name : "Comparable" + (t != type ? "NullableOf" : "") + t.Name) + "OperationFilterInput";
            return Cached(context, name, () => new InputObjectType(d =>
            {
                d.Name(name);
                foreach (string operation in operations)
                    d.Field(operation).Type(operation == "in" || operation == "nin" ? typeof(List<>).MakeGenericType(type == t && t.IsValueType ? typeof(Nullable<>).MakeGenericType(t) : t) : type == t && t.IsValueType ? typeof(Nullable<>).MakeGenericType(t) : type);
            }));
        }

        private static Expression Predicate(IFilterConvention convention, ParameterExpression x, IDictionary<string, object> where, ObjectValueNode literal)
        {
            Expression body = Expression.Constant(true);
            foreach (var field in literal.Fields.Where(f => f.Value.Kind != SyntaxKind.NullValue))
            {
                string key = field.Name.Value;
                Expression next;
                if (key == "and" || key == "or")
                {
                    var items = field.Value is ListValueNode list ? list.Items : new[] { field.Value };
                    var parts = ((IEnumerable)where[key]).Cast<IDictionary<string, object>>().Select((w, i) => Predicate(convention, x, w, (ObjectValueNode)items[i]));
                    next = key == "and" ? parts.Aggregate(body, Expression.AndAlso) : parts.Aggregate((Expression)Expression.Constant(false), Expression.OrElse);
                }
                else
                {
                    var property = x.Type.GetProperties().First(p => string.Equals(p.Name, key, StringComparison.OrdinalIgnoreCase));
                    var instance = Expression.Property(x, property);
                    var operations = (IDictionary<string, object>)where[key];
                    next = ((ObjectValueNode)field.Value).Fields.Aggregate((Expression)Expression.Constant(true),
                        (e, op) => Expression.AndAlso(e, Operation(convention, instance, op.Name.Value, operations[op.Name.Value])));
                }
                body = Expression.AndAlso(body, next);
            }
            return body;
        }

        private static object Convert(object value, Type type)
        {
            Type t = Nullable.GetUnderlyingType(type) ?? type;
            if (value == null || t.IsInstanceOfType(value)) return value;
            if (value is DateTimeOffset offset) return offset.DateTime;
            return t.IsEnum ? Enum.Parse(t, value.ToString()) : System.Convert.ChangeType(value, t);
        }

        private static Expression Operation(IFilterConvention convention, Expression instance, string operation, object value)
        {
            if (operation == "in" || operation == "nin")
            {
                var values = Array.CreateInstance(instance.Type, ((IEnumerable)value).Cast<object>().Count());
                int i = 0;
                foreach (var v in (IEnumerable)value) values.SetValue(Convert(v, instance.Type), i++);
                Expression contains = Expression.Call(typeof(Enumerable), "Contains", new[] { instance.Type }, Expression.Constant(values), instance);
                return operation == "in" ? contains : Expression.Not(contains);
            }
            var constant = Expression.Constant(Convert(value, instance.Type), instance.Type);
            int id = Array.IndexOf(DefaultFilterOperations.Names, operation);
            // The first registered handler whose operation id matches is used, whatever the
            // property's type, whereas HotChocolate's string operation handlers apply only to
            // string fields.
            var handler = convention.CreateHandler(id);
            if (handler != null)
                return handler.HandleOperation(new QueryableFilterContext(instance), null, new StringValueNode(value.ToString()), value);
            switch (operation)
            {
                case "eq": return Expression.Equal(instance, constant);
                case "neq": return Expression.NotEqual(instance, constant);
                case "gt": return Expression.GreaterThan(instance, constant);
                case "gte": return Expression.GreaterThanOrEqual(instance, constant);
                case "lt": return Expression.LessThan(instance, constant);
                case "lte": return Expression.LessThanOrEqual(instance, constant);
                case "ncontains": return Expression.Not(Expression.Call(instance, "Contains", null, constant));
                default: return Expression.Call(instance, operation.Substring(0, 1).ToUpperInvariant() + operation.Substring(1), null, constant);
            }
        }
    }
}

namespace HotChocolate.Data.Filters
{
    public static class DefaultFilterOperations
    {
        internal static readonly string[] Names = { "eq", "neq", "contains", "ncontains", "in", "nin", "startsWith", "endsWith", "gt", "gte", "lt", "lte" };
        public const int Equals = 0;
        public const int NotEquals = 1;
        public const int Contains = 2;
        public const int NotContains = 3;
        public const int In = 4;
        public const int NotIn = 5;
        public const int StartsWith = 6;
        public const int EndsWith = 7;
        public const int GreaterThan = 8;
        public const int GreaterThanOrEquals = 9;
        public const int LowerThan = 10;
        public const int LowerThanOrEquals = 11;
    }

    public interface IFilterOperationField
    {
    }

    public interface IFilterConvention : IConvention
    {
        QueryableStringOperationHandler CreateHandler(int operation);
    }

    public interface IFilterConventionDescriptor
    {
        IFilterConventionDescriptor AddProviderExtension(QueryableFilterProviderExtension extension);
    }

    public class FilterConventionExtension : IFilterConvention, IFilterConventionDescriptor
    {
        private readonly List<Type> _handlers = new List<Type>();

        public FilterConventionExtension(Action<IFilterConventionDescriptor> configure)
        {
            configure(this);
        }

        public string Scope => null;

        public IFilterConventionDescriptor AddProviderExtension(QueryableFilterProviderExtension extension)
        {
            _handlers.AddRange(extension.Handlers);
            return this;
        }

        public QueryableStringOperationHandler CreateHandler(int operation) =>
            _handlers.Select(t => (QueryableStringOperationHandler)Activator.CreateInstance(t, new InputParser()))
                .FirstOrDefault(h => h.OperationId == operation);
    }
}

namespace HotChocolate.Data.Filters.Expressions
{
    public class QueryableFilterContext
    {
        private readonly Expression _instance;

        public QueryableFilterContext(Expression instance)
        {
            _instance = instance;
        }

        public Expression GetInstance() => _instance;
    }

    public interface IFilterProviderDescriptor<TContext>
    {
        IFilterProviderDescriptor<TContext> AddFieldHandler<THandler>() where THandler : QueryableStringOperationHandler;
    }

    public class QueryableFilterProviderExtension : IFilterProviderDescriptor<QueryableFilterContext>
    {
        internal readonly List<Type> Handlers = new List<Type>();

        public QueryableFilterProviderExtension(Action<IFilterProviderDescriptor<QueryableFilterContext>> configure)
        {
            configure(this);
        }

        public IFilterProviderDescriptor<QueryableFilterContext> AddFieldHandler<THandler>() where THandler : QueryableStringOperationHandler
        {
            Handlers.Add(typeof(THandler));
            return this;
        }
    }

    public abstract class QueryableStringOperationHandler
    {
        protected QueryableStringOperationHandler(InputParser inputParser)
        {
            InputParser = inputParser;
        }

        protected InputParser InputParser { get; }

        protected abstract int Operation { get; }

        internal int OperationId => Operation;

        public abstract Expression HandleOperation(QueryableFilterContext context, IFilterOperationField field, IValueNode value, object parsedValue);
    }
}
