using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioDespesaTraducao
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioDespesaTraducao(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
