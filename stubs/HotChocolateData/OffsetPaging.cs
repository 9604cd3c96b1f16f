// Stands for HotChocolate.Types.OffsetPagination 15 (not served here): the UseOffsetPaging
// field attribute, its skip/take arguments and the collection segment it returns.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using HotChocolate.Types.Descriptors;
using HotChocolate.Types.Pagination;

namespace HotChocolate.Types.Pagination
{
    public class CollectionSegmentInfo
    {
        public bool HasNextPage { get; set; }
        public bool HasPreviousPage { get; set; }
    }

    public class CollectionSegment
    {
        public IReadOnlyList<object> Items { get; set; }
        public CollectionSegmentInfo PageInfo { get; set; }
        public int TotalCount { get; set; }
    }
}

namespace HotChocolate.Types
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)]
    public sealed class UseOffsetPagingAttribute : ObjectFieldDescriptorAttribute
    {
        public bool IncludeTotalCount { get; set; }
        public int DefaultPageSize { get; set; } = 10;
        public int MaxPageSize { get; set; } = 50;

        protected override void OnConfigure(IDescriptorContext context, IObjectFieldDescriptor descriptor, MemberInfo member)
        {
            Type itemType = ((MethodInfo)member).ReturnType.GetGenericArguments()[0];
            string fieldName = context.Naming.GetMemberName(member, MemberKind.ObjectField);
            bool includeTotalCount = IncludeTotalCount;
            var segmentType = new ObjectType(d =>
            {
                d.Name(char.ToUpperInvariant(fieldName[0]) + fieldName.Substring(1) + "CollectionSegment");
                d.Field("items").Type(typeof(List<>).MakeGenericType(itemType)).Resolve(c => (object)c.Parent<CollectionSegment>().Items);
                d.Field("pageInfo").Type<NonNullType<ObjectType<CollectionSegmentInfo>>>().Resolve(c => c.Parent<CollectionSegment>().PageInfo);
                if (includeTotalCount)
                    d.Field("totalCount").Type<NonNullType<IntType>>().Resolve(c => c.Parent<CollectionSegment>().TotalCount);
            });

            descriptor
                .Argument("skip", a => a.Type<IntType>())
                .Argument("take", a => a.Type<IntType>())
                .Type(new NonNullType(segmentType))
                .Use(next => async ctx =>
                {
                    await next(ctx);
                    int skip = ctx.ArgumentValue<int?>("skip") ?? 0;
                    // In this stub, a take above MaxPageSize is quietly lowered to MaxPageSize.
                    // HotChocolate instead rejects the request with a paging error.
                    int take = Math.Min(ctx.ArgumentValue<int?>("take") ?? DefaultPageSize, MaxPageSize);
                    var all = ((IEnumerable)ctx.Result).Cast<object>().ToList();
                    ctx.Result = new CollectionSegment
                    {
                        Items = all.Skip(skip).Take(take).ToList(),
                        PageInfo = new CollectionSegmentInfo { HasNextPage = skip + take < all.Count, HasPreviousPage = skip > 0 },
                        TotalCount = all.Count
                    };
                });
        }
    }
}
