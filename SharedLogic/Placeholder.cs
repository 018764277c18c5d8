namespace S { }
