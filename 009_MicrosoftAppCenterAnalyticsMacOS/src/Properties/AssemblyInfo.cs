using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo ("003_GalraNo")]
