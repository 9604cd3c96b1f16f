global using Mpp = ValdeTra.Mpp;
