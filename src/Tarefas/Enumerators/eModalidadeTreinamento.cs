namespace br.ixvanor.produto.geradorderelatorios.Tarefas.Enumerators
{
    /// <summary>
    /// The sheets of the investment report: in-person classes and online courses.
    /// </summary>
    public enum eModalidadeTreinamento
    {
        Presencial,
        Online
    }
}
