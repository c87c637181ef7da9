<?php
// Stand-in for the account server's sign-in: checks the password, or with hash=true its SHA-384
// hex as Account.Hash computes it, and answers as Account.Connection reads.
require __DIR__ . '/comptes.php';
$mdp = $_POST['mdp'] ?? '';
$compte = compte($fichier, $_POST['id'] ?? '');
if ($compte === null || !hash_equals($compte[1], ($_POST['hash'] ?? '') === 'true' ? $mdp : hash('sha384', $mdp))) {
    echo 'Adresse mail ou mot de passe incorrect';
} else {
    $jeux = $compte[5] === '' ? '' : '<dd>' . str_replace(',', '<dd>', $compte[5]);
    echo "Connection succesful !<br><br>$compte[2]<br>$compte[3]<br>$compte[4]<br><b>Jeux :</b>$jeux";
}
