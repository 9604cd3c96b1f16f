// Stands in for the delegate types of Nevron Open Vision (Nevron.Nov.Function, Nevron.Nov.FunctionResult).
namespace Nevron.Nov
{
    public delegate void Function();
    public delegate void Function<T>(T arg);
    public delegate void Function<T1, T2>(T1 arg1, T2 arg2);
    public delegate TResult FunctionResult<TResult>();
    public delegate TResult FunctionResult<TResult, T>(T arg);
}
