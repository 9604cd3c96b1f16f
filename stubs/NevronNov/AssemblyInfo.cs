// Stands in for the toolkit assembly's attributes: its Mac host (035) sees the internals it builds on, as the shipped toolkit lets its host assemblies.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("035_NevronNov")]
