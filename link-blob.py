#!/usr/bin/env python3
"""Prints a one-hour read link to a stored file in the local Azurite, as the service makes them.

Usage: ./link-blob.py IDENTIFICADOR_BLOB   (the task's IdentificadorBlob; container = the Cliente
setting of src/app.config; account and key = its AzureConnection setting).
"""
import base64, datetime, hashlib, hmac, re, sys, urllib.parse

config = open("src/app.config", encoding="utf-8").read()
setting = lambda chave: re.search(r'key="%s" value="([^"]*)"' % chave, config).group(1)
conexao = dict(p.split("=", 1) for p in setting("AzureConnection").strip(";").split(";"))
conta, chave, endpoint = conexao["AccountName"], conexao["AccountKey"], conexao["BlobEndpoint"]
container, blob = setting("Cliente").lower(), sys.argv[1]

validade = (datetime.datetime.utcnow() + datetime.timedelta(hours=1)).strftime("%Y-%m-%dT%H:%M:%SZ")
versao = "2018-03-28"
texto = "\n".join(["r", "", validade, "/blob/%s/%s/%s" % (conta, container, blob), "", "", "", versao, "", "", "", "", ""])
assinatura = base64.b64encode(hmac.new(base64.b64decode(chave), texto.encode(), hashlib.sha256).digest()).decode()
consulta = urllib.parse.urlencode({"sv": versao, "sr": "b", "sp": "r", "se": validade, "sig": assinatura})
print("%s/%s/%s?%s" % (endpoint.rstrip("/"), container, blob, consulta))
